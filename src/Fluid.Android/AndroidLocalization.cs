using Android.Content;
using Android.Content.Res;
using Fluid.Localization;
using Java.Util;

namespace Fluid.Android
{
    /// <summary>
    /// Localization that also switches the language of the Android resources.
    /// </summary>
    public class AndroidLocalization : Localization.Localization
    {
        /// <summary>
        /// Makes the language current and returns the context to attach, whose resources use it.
        /// </summary>
        public ContextWrapper SwitchApplicationLanguage(Context context, Language language)
        {
            SwitchToLanguage(language);

            var configuration = new Configuration(context.Resources.Configuration);
            configuration.SetLocale(new Locale(language.TwoLetterIsoName));
            return new ContextWrapper(context.CreateConfigurationContext(configuration));
        }
    }
}
