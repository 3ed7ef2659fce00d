/*
 * Shows the general-info screen: an action-bar title and a description in HTML, drawn in a web
 * view that is created in code. OnLocalize fills the title and loads the HTML once a view model
 * exists. OnDestroy destroys the web view and empties its container.
 */
using System;
using Genetics;
using Genetics.Attributes;
using Renlavel.Android.ViewModels;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Content.PM;
using JetBrains.Annotations;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class GeneralInfoActivity : RenlavelActivity<ClientViewModel>
    {
        private TextView _titleActionBarTextView;
        private LinearLayout _descriptionWebViewContainer;
        private WebView _descriptionWebView;

        public GeneralInfoActivity() : base(Resource.Layout.GeneralInfoActivity) {}
            
        /// <summary>
        /// Looked up inside the custom action-bar view, not the activity layout, so the action bar
        /// must already hold the inflated custom view.
        /// </summary>
        public TextView TitleActionBarTextView => _titleActionBarTextView ?? (_titleActionBarTextView = ActionBar.CustomView.FindViewById<TextView>(Resource.Id.title_textview));

        public LinearLayout DescriptionWebViewContainer => _descriptionWebViewContainer ?? (_descriptionWebViewContainer = FindViewById<LinearLayout>(Resource.Id.descriptionWebViewContainer));

        public WebView DescriptionWebView
        {
            get => _descriptionWebView; 
            set => _descriptionWebView = value;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.Splice();
        }

        protected override View OnCreateCustomActionBarView() => LayoutInflater.Inflate(Resource.Layout.CustomActionBarWithBackButtonSansText, null);

        protected override void OnLocalize()
        {
            // Without a view model nothing is set, because the description HTML is read from it.
            if(ViewModel != null) 
            {
                TitleActionBarTextView.Text = GetString(Resource.String.TextGeneralInfo);
                SetDescriptionWebView();
            }
        }

        /// <summary>
        /// Creates the web view only on the first call. Later calls reuse it and reload the HTML,
        /// so localizing again replaces the content rather than adding another view.
        /// </summary>
        protected virtual void SetDescriptionWebView()
        {
            // Instantiate the web view
            if(DescriptionWebView == null)
            {
                // Built with the application context and added to the container here; it is not
                // declared in the layout.
                DescriptionWebView = new WebView(ApplicationContext);
                DescriptionWebViewContainer.AddView(DescriptionWebView);
            }

            // The HTML is loaded as UTF-8 data with a base URL, so it is not read as URL-encoded and
            // '%', '#' and non-ASCII text show correctly.
            DescriptionWebView.LoadDataWithBaseURL(null, ViewModel.DescriptionHtml, "text/html; charset=utf-8", "utf-8", null);
            // Made transparent so the container's background shows behind the HTML.
            DescriptionWebView.SetBackgroundColor(Color.Transparent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The web view is null if OnLocalize never ran with a view model, and then there is
            // nothing to destroy.
            if(DescriptionWebView != null) 
            {
                DescriptionWebView.RemoveAllViews();
                DescriptionWebView.Destroy();
                DescriptionWebViewContainer.RemoveAllViews();
            }

            this.Sever();
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.back)]
        protected void BackButtonOnClick(object sender, EventArgs eventArgs) => Finish();
    }
}
