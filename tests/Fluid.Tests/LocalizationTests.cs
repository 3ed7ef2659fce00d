/*
 * Tests cover the language list built from the TestLanguage instances, lookups by ISO code, and
 * how Localization switches its current language and raises events. Each test builds its own
 * Localization, reads the registered languages and checks the order and results of the switch
 * calls.
 */
using System;
using System.Collections.Generic;
using Fluid.Localization;
using Xunit;
using static Fluid.Tests.TestLanguage;

namespace Fluid.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void Languages_leave_out_neutral_and_the_first_is_the_default()
        {
            var localization = new Localization.Localization();
            // Language.All is expected to list Neutral ahead of the three test languages, while
            // the instance's Languages list leaves Neutral out.
            Assert.Equal(new Language[] { Language.Neutral, En, De, Fr }, Language.All);
            Assert.Equal(new Language[] { En, De, Fr }, localization.Languages);
            // A new instance starts on the first listed language, En, as both its default and its
            // current language.
            Assert.Same(En, localization.DefaultLanguage);
            Assert.Same(En, localization.CurrentLanguage);
            Assert.Same(De, Language.FromTwoLetterIsoName("de"));
            Assert.Same(Fr, Language.FromThreeLetterIsoName("fra"));
            // The two unregistered codes behave differently: this one resolves to Neutral, while
            // the next two lookups throw ArgumentException.
            Assert.Same(Language.Neutral, Language.FromTwoLetterIsoName("zx"));
            Assert.Throws<ArgumentException>(() => Language.FromTwoLetterIsoName("xx"));
            Assert.Throws<ArgumentException>(() => Language.FromThreeLetterIsoName("xxx"));
        }

        [Fact]
        public void Switching_raises_CurrentLanguageChanged_then_PropertyChanged_once_per_change()
        {
            var localization = new Localization.Localization();
            var log = new List<string>();
            // The handler reads CurrentLanguage, so the logged name shows that the property
            // already holds the new value when the event fires.
            localization.CurrentLanguageChanged += (s, e) => log.Add("changed to " + localization.CurrentLanguage.Name);
            localization.PropertyChanged += (s, e) => log.Add(e.PropertyName);
            localization.SwitchToLanguage(De);
            // The second switch to the language already current is expected to raise nothing, so
            // the log holds one event pair in total.
            localization.SwitchToLanguage(De);
            Assert.Equal(new[] { "changed to Deutsch", "CurrentLanguage" }, log);
        }

        [Fact]
        public void Next_language_cycles_through_the_list()
        {
            var localization = new Localization.Localization();
            var seen = new List<Language>();
            // Three steps from En go De, Fr, then wrap back to En.
            for (var i = 0; i < 3; i++)
            {
                localization.SwitchToNextLanguage();
                seen.Add(localization.CurrentLanguage);
            }
            // Neutral is not in Languages, so the next step is expected to land on the first
            // entry, En.
            localization.SwitchToLanguage(Language.Neutral);
            localization.SwitchToNextLanguage();
            seen.Add(localization.CurrentLanguage);
            Assert.Equal(new Language[] { De, Fr, En, En }, seen);
        }

        [Fact]
        public void Setting_the_default_switches_to_it()
        {
            var localization = new Localization.Localization();
            var changes = 0;
            localization.CurrentLanguageChanged += (s, e) => changes++;
            localization.DefaultLanguage = Fr;
            Assert.Same(Fr, localization.CurrentLanguage);
            localization.SwitchToLanguage(De);
            localization.SwitchToDefaultLanguage();
            Assert.Same(Fr, localization.CurrentLanguage);
            // A null language is expected to fall back to the default, Fr.
            localization.SwitchToLanguage(null);
            Assert.Same(Fr, localization.CurrentLanguage);
            Assert.Equal(4, changes);
        }
    }
}
