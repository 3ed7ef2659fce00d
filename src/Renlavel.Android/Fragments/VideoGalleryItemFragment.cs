using Android.Views;
using Android.Widget;
using Fluid.Android;
using Renlavel.Android.Activities;

namespace Renlavel.Android.Fragments
{
    /// <summary>
    /// A gallery page playing the item's hosted video, started at once when the item says so.
    /// </summary>
    public class VideoGalleryItemFragment : GalleryItemFragment
    {
        public VideoGalleryItemFragment(GalleryItem galleryItem) : base(galleryItem)
        {
        }

        protected override View CreateMediaView()
        {
            var videoView = new VideoView(Context);
            videoView.SetVideoURI(GalleryItem.RemoteUrl.ToAndroidUri());
            if (GalleryItem.AutoPlay)
                videoView.Start();
            return videoView;
        }
    }
}
