using Android.App;
using Android.Graphics;
using Android.Webkit;
using Android.Widget;
using Renlavel.Android.ViewModels;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class PlanYourVisitActivity : GeneralInfoActivity
    {
        protected override void OnLocalize()
        {
            if (ViewModel != null)
            {
                TitleActionBarTextView.Text = GetString(Resource.String.menu_planyourvisit);
                SetDescriptionWebView();
            }
        }

        protected override void SetDescriptionWebView()
        {
            // The web view is created once on first use and reused when localizing again.
            if (DescriptionWebView == null)
            {
                DescriptionWebView = new WebView(ApplicationContext);
                DescriptionWebViewContainer.AddView(DescriptionWebView);
            }

            // Declaring UTF-8 in both the MIME type and encoding keeps non-ASCII text intact; with a
            // base URL the HTML is not read as URL-encoded, so '%' and '#' show as written.
            DescriptionWebView.LoadDataWithBaseURL(null, ViewModel.PlanYourVisitDetailsHtml, "text/html; charset=utf-8", "utf-8", null);
            DescriptionWebView.SetBackgroundColor(Color.Transparent);
        }
    }
}
