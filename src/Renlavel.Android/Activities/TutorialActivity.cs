/*
 * Shows a two-page tutorial pager with a circle indicator and a close button, and hides the action
 * bar. OnCreate requests the overlay feature, builds the pager over the page layouts and binds the
 * indicator to it. Closing ends the activity, and NoHistory keeps it off the back stack. OnDestroy
 * removes and disposes the pager and forces a collection.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Widget;
using Renlavel.Android.Activities.Adapters;
using Android.Views;
using Java.Lang;
using Square.Picasso;
using Object = Java.Lang.Object;

namespace Renlavel.Android.Activities
{
    // Tutorial Activity
    [Activity(Label = "TutorialActivity", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class TutorialActivity : FragmentActivity
    {
        private FragmentStatePagerAdapter _adapterViewPager;
        private global::Android.Support.V4.View.ViewPager _viewPager;
        private ViewPagerIndicator.CirclePageIndicator _viewPagerIndicator;
        private ImageButton _closeButton;

        public global::Android.Support.V4.View.ViewPager ViewPager => 
            _viewPager ?? (_viewPager = FindViewById<global::Android.Support.V4.View.ViewPager>(Resource.Id.ViewPager));

        public ViewPagerIndicator.CirclePageIndicator ViewPagerIndicator =>
            _viewPagerIndicator ?? (_viewPagerIndicator = FindViewById<ViewPagerIndicator.CirclePageIndicator>(Resource.Id.ViewPagerIndicator));
        
        public ImageButton CloseButton => 
            _closeButton ?? (_closeButton = FindViewById<ImageButton>(Resource.Id.CloseButton));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Window features must be requested before the content view is set.
            Window.RequestFeature(WindowFeatures.ActionBarOverlay);
            ActionBar.Hide();

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.TutorialActivity);

            // Page layouts in the order they are shown.
            var pages = new List<int>
            {
                Resource.Layout.TutorialPage1,
                Resource.Layout.TutorialPage2
            };


            _adapterViewPager = new TutorialAdapter(SupportFragmentManager, pages);
            // Keeps one neighbouring page alive; with only two pages, this keeps both.
            ViewPager.OffscreenPageLimit = 1;
            ViewPager.Adapter = _adapterViewPager;
            ViewPager.CurrentItem = 0;

            // Bind the indicator to the view pager
            ViewPagerIndicator.SetViewPager(ViewPager);
            // Fill and stroke use the same color resource, so the selected dot and the outlines
            // match.
            ViewPagerIndicator.SetFillColor(new Color(ContextCompat.GetColor(this, Resource.Color.TutorialIndicatorColor)));
            ViewPagerIndicator.SetStrokeColor(new Color(ContextCompat.GetColor(this, Resource.Color.TutorialIndicatorColor)));

            CloseButton.Click += CloseButton_Click;
        }

        private void CloseButton_Click(object sender, EventArgs e) 
        {
            // Unsubscribes before finishing, so a second tap cannot call Finish again.
            CloseButton.Click -= CloseButton_Click;
            Finish();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The pager's views are removed and the pager disposed after the base teardown, and
            // then a collection is forced.
            ViewPager.RemoveAllViews();
            ViewPager.Dispose();
            GC.Collect();
        }
    }
}
