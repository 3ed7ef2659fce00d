using System;
using System.Collections.Generic;

namespace Fluid.Localization
{
    /// <summary>
    /// Service interface for localization of objects.
    /// </summary>
    public interface ILocalization
    {
        /// <summary>
        /// The implementation returns the same cached list each time, so changes made by a caller
        /// are seen by later switches.
        /// </summary>
        List<Language> Languages { get; }

        /// <summary>
        /// Gets the current language.
        /// </summary>
        /// <value>
        /// The current language.
        /// </value>
        /// <seealso cref="Localization.CurrentLanguagePropertyName" />
        Language CurrentLanguage { get; }

        /// <summary>
        /// Gets the default language.
        /// </summary>
        /// <value>
        /// The default language.
        /// </value>
        Language DefaultLanguage { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is multilingual.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is multilingual; otherwise, <c>false</c>.
        /// </value>
        bool IsMultilingual { get; }

        /// <summary>
        /// Switches to the default language.
        /// </summary>
        void SwitchToDefaultLanguage();

        /// <summary>
        /// Switches to specified language type.
        /// </summary>
        void SwitchToLanguage(Language language);

        /// <summary>
        /// Switches to next language type.
        /// </summary>
        void SwitchToNextLanguage();

        /// <summary>
        /// Occurs when the language was changed. (After!)
        /// </summary>
        event EventHandler CurrentLanguageChanged;
    }
}
