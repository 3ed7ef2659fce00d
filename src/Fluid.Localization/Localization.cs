using System;
using System.Collections.Generic;
using System.Linq;
using Fluid.Common;

namespace Fluid.Localization
{
    /// <summary>
    /// Default implementation of a service for localization of objects.
    /// </summary>
    public class Localization : NotifyPropertyChangedBase, ILocalization
    {
        private List<Language> _languages;

        /// <summary>
        /// Built once on first access and cached; languages registered after this point do not
        /// appear. Neutral is excluded, so next language cycling never lands on it.
        /// </summary>
        public List<Language> Languages => _languages ?? (_languages = Language.AllButNeutral.ToList());

        /// <summary>
        /// The name of the <see cref="P:CurrentLanguage" /> property.
        /// </summary>
        /// <seealso cref="P:CurrentLanguage" />
        public const string CurrentLanguagePropertyName = "CurrentLanguage";

        /// <summary>
        /// The current language.
        /// </summary>
        protected Language _currentLanguage;

        /// <summary>
        /// Gets or sets the current language.
        /// </summary>
        /// <value>
        /// The current language.
        /// </value>
        /// <seealso cref="F:CurrentLanguagePropertyName" />
        public virtual Language CurrentLanguage
        {
            // Falls back to the default lazily, which covers a null set through SwitchToLanguage
            // or a default that was null at construction.
            get { return _currentLanguage ?? (_currentLanguage = DefaultLanguage); }
            protected set
            {
                // Equal values return early, so neither the change hook nor PropertyChanged fires
                // for a no-op switch.
                if (_currentLanguage == value)
                    return;
                var oldValue = _currentLanguage;
                _currentLanguage = value;
                // The hook runs before PropertyChanged, so CurrentLanguageChanged listeners see
                // the new value before binding listeners do.
                OnCurrentLanguageChanged(oldValue, value);
                OnPropertyChanged(CurrentLanguagePropertyName);
            }
        }

        /// <summary>
        /// The default language.
        /// </summary>
        private Language _defaultLanguage;

        /// <summary>
        /// Gets or sets the default language.
        /// </summary>
        /// <value>
        /// The default language.
        /// </value>
        public Language DefaultLanguage
        {
            // Without an explicit default the first non-neutral language is used; with none
            // registered this yields null.
            get { return _defaultLanguage ?? Language.AllButNeutral.FirstOrDefault(); }
            set
            {
                // Setting the default also switches the current language to it right away, raising
                // change notifications.
                _defaultLanguage = value;
                SwitchToDefaultLanguage();
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this instance is multilingual.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is multilingual; otherwise, <c>false</c>.
        /// </value>
        public bool IsMultilingual { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="Localization" /> class.
        /// </summary>
        public Localization()
        {
            IsMultilingual = true;
            // Assigned to the field so no change notification is raised during construction.
            _currentLanguage = DefaultLanguage;
        }

        /// <summary>
        /// Switches to default language.
        /// </summary>
        public void SwitchToDefaultLanguage()
        {
            CurrentLanguage = DefaultLanguage;
        }

        /// <summary>
        /// Switches to specified language.
        /// </summary>
        /// <param name="language">The language.</param>
        public void SwitchToLanguage(Language language)
        {
            CurrentLanguage = language;
        }

        /// <summary>
        /// Switches to next language.
        /// </summary>
        public void SwitchToNextLanguage()
        {
            // IndexOf is -1 when the current language is not in the list, so the increment starts
            // at the first entry. Example: with three languages at index 2, the index becomes 3
            // and wraps to 0.
            var index = Languages.IndexOf(CurrentLanguage);
            if (++index >= Languages.Count)
                index = 0;
            // Throws if the list is empty, since index 0 does not exist.
            CurrentLanguage = Languages[index];
        }


        /// <summary>
        /// Called when the current language has changed.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected virtual void OnCurrentLanguageChanged(Language oldValue, Language newValue)
        {
            InvokeCurrentLanguageChanged();
        }

        /// <summary>
        /// Occurs when language did change. Similar to other OnMyPropertyChanged but cannot be cancelled, too.
        /// </summary>
        public event EventHandler CurrentLanguageChanged;

        /// <summary>
        /// Invokes the <see cref="CurrentLanguageChanged" /> event.
        /// </summary>
        private void InvokeCurrentLanguageChanged()
        {
            CurrentLanguageChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
