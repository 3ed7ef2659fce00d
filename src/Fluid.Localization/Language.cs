using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fluid.Common;
using JetBrains.Annotations;

namespace Fluid.Localization
{
    /// <summary>
    /// A language or culture.
    /// 
    /// Provides properties for more culture aspects, e.g. voices, flag icon...
    /// Some may be defined to be used in a concrete environment, other culture properties may differ.
    /// </summary>
    /// <seealso cref="Fluid.Common.IdObjectEnum{Language}" />
    /// <remarks>
    /// Used codes conform with ISO 639.
    /// - <see href="https://en.wikipedia.org/wiki/List_of_ISO_639-2_codes"/>
    /// - <see href="https://www.loc.gov/standards/iso639-2/php/code_list.php"/>
    /// </remarks>
    public class Language : IdObjectEnum<Language>
    {
        /// <summary>
        /// Gets all languages but <see cref="Neutral"/>.
        /// </summary>
        /// <value>
        /// The all but neutral.
        /// </value>
        public static IEnumerable<Language> AllButNeutral => All.Where(l => l != Neutral);

        /// <summary>
        /// Gets the language from a two letter iso notation.
        /// </summary>
        /// <param name="name">The two letter iso name.</param>
        /// <exception cref="System.ArgumentException">Provided <paramref name="name"/> is invalid.</exception>
        /// <returns>Found language.</returns>
        public static Language FromTwoLetterIsoName(string name)
        {
            // The first match in All wins, so duplicate two letter codes resolve to whichever was
            // registered first. A null name matches any language whose two letter code is null,
            // such as one built with the id and name constructor only.
            var value = All.FirstOrDefault(l => l.TwoLetterIsoName == name);
            if (value == null)
                throw new ArgumentException("Language not found for two letter ISO name: " + name);
            return value;
        }

        /// <summary>
        /// Gets the language from a three letter iso notation.
        /// </summary>
        /// <param name="name">The three letter iso name.</param>
        /// <exception cref="System.ArgumentException">Provided <paramref name="name"/> is invalid.</exception>
        /// <returns>Found language.</returns>
        public static Language FromThreeLetterIsoName(string name)
        {
            // Same lookup rule as above: first match in All, and a null name can match a language
            // without codes.
            var value = All.FirstOrDefault(l => l.ThreeLetterIsoName == name);
            if (value == null)
                throw new ArgumentException("Language not found for three letter ISO name: " + name);
            return value;
        }

        /// <summary>
        /// Gets the short name.
        /// </summary>
        /// <value>
        /// The short name.
        /// </value>
        public string ShortName { get; }

        /// <summary>
        /// Gets the two letter iso name.
        /// </summary>
        public string TwoLetterIsoName { get; }

        /// <summary>
        /// Gets the three letter iso name.
        /// </summary>
        public string ThreeLetterIsoName { get; }

        /// <summary>
        /// Gets the voice.
        /// </summary>
        public string Voice { get; }

        /// <summary>
        /// Gets the voice volume.
        /// </summary>
        public string VoiceVolume { get; }

        /// <summary>
        /// Gets the culture.
        /// </summary>
        public CultureInfo Culture { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Language"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        [UsedImplicitly]
        protected Language(int id, string name) : base(id, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Language"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="shortName">The short name.</param>
        /// <param name="twoLetterIsoName">The two letter iso name.</param>
        /// <param name="threeLetterIsoName">The three letter iso name.</param>
        /// <param name="voice">The voice.</param>
        protected Language(int id, string name, string shortName, string twoLetterIsoName, string threeLetterIsoName,
            string voice, string voiceVolume)
            : base(id, name)
        {
            // The id and name constructor leaves these five properties null, so callers must allow
            // for null codes and voices. Culture is never set here and stays null.
            ShortName = shortName;
            TwoLetterIsoName = twoLetterIsoName;
            ThreeLetterIsoName = threeLetterIsoName;
            Voice = voice;
            VoiceVolume = voiceVolume;
        }

        /// <summary>
        /// The neutral language.
        /// </summary>
        public static readonly Language Neutral = new Language(0, nameof(Neutral), "*", "zx", "zxx", null, null);
    }
}
