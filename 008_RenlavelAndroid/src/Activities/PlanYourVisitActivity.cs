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

            // Declaring UTF-8 in both the MIME type and encoding keeps non-ASCII text intact.
            DescriptionWebView.LoadData(ViewModel.PlanYourVisiDetailstHtml, "text/html; charset=utf-8", "utf-8");
            DescriptionWebView.SetBackgroundColor(Color.Transparent);
        }
    }
}
