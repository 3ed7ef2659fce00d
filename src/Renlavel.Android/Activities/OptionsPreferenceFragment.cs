/*
 * Shows the app's preferences from an XML resource and lets the user change the interface
 * language. PreferenceFragmentBase loads the XML in OnCreate, fills its [Dependency] properties in
 * its constructor, and attaches a subclass's change handlers in OnResume and detaches them in
 * OnPause. OptionsPreferenceFragment looks up the language list preference by key once and caches
 * it. When the user picks a value, it switches the localization and restarts the hosting activity.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Renlavel.Android.Activities;
using Unity;
using Android.Preferences;
using Fluid.Common;
using Fluid.Localization;

namespace Renlavel.Android.Activities
{
    public class OptionsPreferenceFragment : PreferenceFragmentBase
    {
        public OptionsPreferenceFragment() : base(Resource.Xml.preferences) { }

        [Dependency] public ILocalization Localization { get; set; }

        private ListPreference _languagePreference;
        /// <summary>
        /// The lookup has to wait until after AddPreferencesFromResource in OnCreate, or
        /// FindPreference finds nothing. Once found, the preference is cached in
        /// _languagePreference.
        /// </summary>
        public ListPreference LanguagePreference => _languagePreference ?? (_languagePreference = (ListPreference)FindPreference(Constants.Settings.PrefLanguageKey));


        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // OnActivityCreated runs after OnCreate, so the preference exists by now. The summary
            // reads as the localized title, a space, then the current language's name.
            LanguagePreference.Summary = GetString(Resource.String.txt_titleLanguage) + " " + Localization.CurrentLanguage.Name;
        }

        protected override void AddEventHandlers()
        {
            LanguagePreference.PreferenceChange += LanguagePreferenceOnPreferenceChange;
        }

        protected override void RemoveEventHandlers()
        {
            LanguagePreference.PreferenceChange -= LanguagePreferenceOnPreferenceChange;
        }

        /// <summary>
        /// The new value is read as a two-letter ISO code string. The localization switches first
        /// and the activity restarts after that, so the restarted screen shows the new language.
        /// With any host other than OptionsActivity, nothing restarts.
        /// </summary>
        private void LanguagePreferenceOnPreferenceChange(object sender, Preference.PreferenceChangeEventArgs args)
        {
            var language = Language.FromTwoLetterIsoName((string)args.NewValue);
            Localization.SwitchToLanguage(language);
            (Activity as OptionsActivity)?.Restart(false);
        }

    }

    public abstract class PreferenceFragmentBase : PreferenceFragment
    {
        /// <summary>
        /// Kept from the constructor until OnCreate, where the preferences XML is inflated.
        /// </summary>
        private readonly int _preferencesXmlResourceId;

        [Dependency] public Renlavel.Android.Logic.AppLogic AppLogic { get; set; }

        protected PreferenceFragmentBase(int preferencesXmlResourceId)
        {
            _preferencesXmlResourceId = preferencesXmlResourceId;
            // Fills the [Dependency] properties, AppLogic here and Localization in a subclass,
            // before any lifecycle method needs them.
            GlobalContainer.InjectProperties(this);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AddPreferencesFromResource(_preferencesXmlResourceId);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Handlers go on only while the fragment is resumed. OnPause removes them, so each
            // pause and resume pair adds exactly one subscription.
            AddEventHandlers();
        }

        public override void OnPause()
        {
            // Removed before base.OnPause, so no change event reaches a handler while the fragment
            // is pausing.
            RemoveEventHandlers();
            base.OnPause();
        }

        protected abstract void AddEventHandlers();
        protected abstract void RemoveEventHandlers();
    }
}
