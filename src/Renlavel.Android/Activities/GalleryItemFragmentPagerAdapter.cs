/*
 * Pages through a list of GalleryItem values and creates a new fragment for each requested
 * position, choosing its type from the item.
 */
using System.Collections.Generic;
using Android.Support.V4.App;
using Renlavel.Android.Fragments;

namespace Renlavel.Android.Activities
{
    public class GalleryItemFragmentPagerAdapter : FragmentStatePagerAdapter
    {
        private readonly List<GalleryItem> _galleryItems;

        public GalleryItemFragmentPagerAdapter(FragmentManager fragmentManager, List<GalleryItem> galleryItems) : base(fragmentManager)
        {
            _galleryItems = galleryItems;
        }

        public override int Count => _galleryItems.Count;

        /// <summary>
        /// A video with a YouTube URL gets the YouTube fragment even if a remote URL is also set. A
        /// video with only a remote URL gets the video fragment. Anything else, including a video
        /// with neither URL, falls back to GalleryItemFragment.
        /// </summary>
        public override global::Android.Support.V4.App.Fragment GetItem(int position)
        {
            var galleryItem = _galleryItems[position];
            if(galleryItem.IsGalleryMediaVideo)
            {
                if(galleryItem.YoutubeUrl != null)
                {
                    return new YoutubeGalleryItemFragment(galleryItem);
                }
                if(galleryItem.RemoteUrl != null)
                {
                    return new VideoGalleryItemFragment(galleryItem);
                }
            }
            return new GalleryItemFragment(_galleryItems[position]);
        }
    }
}
