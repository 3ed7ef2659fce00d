/*
 * Sets the About page's localized title and description each time localization runs.
 */
using Android.App;
using Android.Content.PM;

namespace Renlavel.Android.Activities
{
    /// <summary>
    /// The venue's description page, opened from the menu.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AboutActivity : GeneralInfoActivity
    {
        protected override void OnLocalize()
        {
            // Nothing is set while ViewModel is null, so an early localization pass leaves the
            // title and description untouched.
            if (ViewModel != null)
            {
                TitleActionBarTextView.Text = GetString(Resource.String.MenuAbout);
                SetDescriptionWebView();
            }
        }
    }
}
