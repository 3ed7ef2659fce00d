/*
 * Shows a swipeable pager of gallery items handed over in the launching intent's payload. OnCreate
 * reads the payload, builds a GalleryItemFragmentPagerAdapter over its items and opens at the
 * payload's start index. OnDestroy removes and disposes the pager, undoes the Genetics splicing
 * that wires the back-button handler, and forces a collection.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Renlavel.Android.Parcels;
using Android.Support.V4.App;
using Fluid.Android;
using Genetics;
using Genetics.Attributes;
using JetBrains.Annotations;
using System.Linq;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class GalleryActivity : LayoutActivity
    {
        private ViewPager _viewPager;

        /// <summary>
        /// Looked up on first access and then cached, so it must not be read before the activity's
        /// content view exists.
        /// </summary>
        public ViewPager ViewPager => _viewPager ?? (_viewPager = FindViewById<ViewPager>(Resource.Id.ViewPager));

        public GalleryActivity() : base(Resource.Layout.GalleryActivity) { }

        protected override View OnCreateCustomActionBarView() => LayoutInflater.Inflate(Resource.Layout.CustomActionBarWithBackButtonSansText, null);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.Splice();
            var galleryActivityPayload = Intent.GetPayload<GalleryActivityPayload>();
 
            // Copied into a list because the adapter indexes items by position and reports their
            // count.
            var galleryItems = galleryActivityPayload.GalleryItems.ToList();
            var adapterViewPager = new GalleryItemFragmentPagerAdapter(SupportFragmentManager, galleryItems);

            ViewPager.Adapter = adapterViewPager;
            // Passing false jumps straight to the start page with no scroll animation.
            ViewPager.SetCurrentItem(galleryActivityPayload.StartIndex, false);
            ViewPager.OffscreenPageLimit = 0;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The pager's views are removed and the pager disposed before Sever runs and the
            // collection is forced.
            ViewPager.RemoveAllViews();
            ViewPager.Dispose();

            this.Sever();
            GC.Collect();
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.back)]
        private void BackButtonOnClick(object sender, EventArgs eventArgs) => Finish();
    }
}
