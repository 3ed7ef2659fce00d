/*
 * Builds one gallery page in code: a vertical layout with the media view above a text view of the
 * description. Subclasses replace only the media view.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Renlavel.Android.Activities;

namespace Renlavel.Android.Fragments
{
    /// <summary>
    /// One gallery page: the item's media above its description.
    /// </summary>
    public class GalleryItemFragment : Fragment
    {
        /// <summary>
        /// Protected so subclasses can read the item while building their own media view.
        /// </summary>
        protected readonly GalleryItem GalleryItem;

        public GalleryItemFragment(GalleryItem galleryItem)
        {
            GalleryItem = galleryItem;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Built in code rather than inflated, so no layout resource is involved.
            var layout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            layout.AddView(CreateMediaView());
            // TextFormatted accepts styled text, so the description keeps its formatting.
            layout.AddView(new TextView(Context) { TextFormatted = GalleryItem.Description });
            return layout;
        }

        /// <summary>
        /// Overridden by the video and YouTube pages; the default shows an image.
        /// </summary>
        protected virtual View CreateMediaView()
        {
            var imageView = new CustomImageView(Context);
            // The same noImage drawable is passed for both fallback images.
            imageView.SetImage(GalleryItem.MediaUrl, Resource.Drawable.noImage, Resource.Drawable.noImage);
            return imageView;
        }
    }
}
