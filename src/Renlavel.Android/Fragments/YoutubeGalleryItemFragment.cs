/*
 * Gallery page whose media area is a WebView loading the item's YouTube address.
 */
using Android.Views;
using Android.Webkit;
using Renlavel.Android.Activities;

namespace Renlavel.Android.Fragments
{
    /// <summary>
    /// A gallery page showing the item's YouTube video page.
    /// </summary>
    public class YoutubeGalleryItemFragment : GalleryItemFragment
    {
        public YoutubeGalleryItemFragment(GalleryItem galleryItem) : base(galleryItem)
        {
        }

        protected override View CreateMediaView()
        {
            var webView = new WebView(Context);
            // AbsoluteUri gives the full escaped address string that LoadUrl expects.
            webView.LoadUrl(GalleryItem.YoutubeUrl.AbsoluteUri);
            return webView;
        }
    }
}
