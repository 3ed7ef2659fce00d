/*
 * Shows one main image for a media view model, either a YouTube thumbnail or the model's preview,
 * with a progress spinner until the image view reports the load result. On success it shows the
 * image and a play or zoom overlay according to IsMainMediaVideo; on failure it hides the whole
 * block. Each result is also re-raised as ImageChanged, and a tap on the image raises BlockClicked
 * with a one-item gallery payload. SetContent must assign ViewModel before the image loads, since
 * the result handler reads it.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Renlavel.Android.Activities;
using Renlavel.Android.Parcels;
using Renlavel.Android.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Genetics.Attributes;
using Genetics;
using Fluid.Android.Helpers;
using JetBrains.Annotations;

namespace Renlavel.Android.Views
{
    public class MediaBlock : Block
    {
        [UsedImplicitly, Splice(Resource.Id.mainMediaImageView)]
        public AspectRatioImageView MainMediaImageView;

        [UsedImplicitly, Splice(Resource.Id.mainMediaPlayImageView)]
        public ImageView MainMediaPlayImageView;

        [UsedImplicitly, Splice(Resource.Id.mainMediaZoomImageView)]
        public ImageView MainMediaZoomImageView;

        [UsedImplicitly, Splice(Resource.Id.mainMediaContainer)]
        public FrameLayout MainMediaContainer;

        [UsedImplicitly, Splice(Resource.Id.circleProgressBar)]
        public ProgressBar CircleProgressBar;

        public IMediaBlockViewModel ViewModel { get; set; }

        /// <summary>
        /// margin is in dp and sets the container's outer spacing; the attribute-set constructors
        /// use 0.
        /// </summary>
        public MediaBlock(Context context, int margin = 0) : base(context)
        {
            Initialize(context, Resource.Layout.NodeView_MediaBlock, margin);
        }

        public MediaBlock(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, Resource.Layout.NodeView_MediaBlock, 0);
        }

        public MediaBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, Resource.Layout.NodeView_MediaBlock, 0);
        }

        protected void Initialize(Context context, int resLayout, int margin = 0)
        {
            base.Initialize(context, resLayout);

            // Splice must follow base.Initialize so that the views exist, and must come before the
            // lines below, which use the spliced fields.
            Geneticist.Splice(this);
            SetLayoutParams(context, margin);

            // The spinner shows and both overlays stay invisible until the image-changed handler
            // runs.
            this.CircleProgressBar.Visibility = ViewStates.Visible;
            this.MainMediaPlayImageView.Visibility = ViewStates.Invisible;
            this.MainMediaZoomImageView.Visibility = ViewStates.Invisible;

            this.MainMediaImageView.ImageChanged += MainMediaImageView_ImageChanged;
        }

        private void SetLayoutParams(Context context, int margin)
        {
            int pixelMargin = (int)DisplayMetricsHelper.PxFromDp(context, margin);
            var layoutParams = this.MainMediaContainer.LayoutParameters as FrameLayout.LayoutParams;
            // Left and right get the full margin, top gets 0.6 of it and bottom 0.2, both
            // truncated; e.g. a pixelMargin of 21 gives a top of 12 and a bottom of 4.
            layoutParams.SetMargins(left: pixelMargin, top: (int)(pixelMargin * 0.6), right: pixelMargin, bottom: (int)(pixelMargin * 0.2));
            this.MainMediaContainer.LayoutParameters = layoutParams;
        }

        private void MainMediaImageView_ImageChanged(object sender, bool isFaulted)
        {
            // Listeners hear the result before the block changes its visibility.
            InvokeImageChanged(isFaulted);
            
            this.CircleProgressBar.Visibility = ViewStates.Gone;

            if (!isFaulted)
            {
                this.MainMediaImageView.Visibility = ViewStates.Visible;
                if (!ViewModel.IsMainMediaVideo)
                {
                    this.MainMediaZoomImageView.Visibility = ViewStates.Visible;
                }
                else
                {
                    this.MainMediaPlayImageView.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                // A failed load hides the whole block, overlays included.
                this.Visibility = ViewStates.Gone;
            }
        }

        public void SetContent(IMediaBlockViewModel viewModel, int styleid = 0)
        {
            // Assigned first because MainMediaImageView_ImageChanged and the click handler both
            // read ViewModel.
            ViewModel = viewModel;

            if (viewModel.HasYouTubeVideo)
            {
                // A YouTube video takes precedence over the model's own preview; its Small
                // thumbnail URL is loaded directly.
                var url = Helpers.UrlHelper.YouTubeThumbnailUrlFromVideoUrl(viewModel.YouTubeVideoUrl, Constants.YouTubeFormat.Small);
                MainMediaImageView.SetImage(url, Resource.Color.cinnabar, Resource.Drawable.video);
            }
            else
            {
                SetContent(ViewModel.MainMediaPreview, Resource.Color.cinnabar, Resource.Drawable.video, styleid);
            }
        }

        public void SetContent(Task<Uri> uri, int? placeholderResource, int? fallbackResource, int styleid = 0)
        {
            MainMediaImageView.SetImage(uri, placeholderResource, fallbackResource);
        }

        public override void ClearContent()
        {
            // Unhooking first keeps a load that finishes later from reaching the handler after the
            // view is disposed.
            this.MainMediaImageView.ImageChanged -= MainMediaImageView_ImageChanged;
            MainMediaImageView?.SetImageBitmap(null);
            MainMediaImageView?.Dispose();
            Geneticist.Sever(this);
            base.ClearContent();
        }

        public event EventHandler<bool> ImageChanged;

        private void InvokeImageChanged(bool isFaulted)
        {
            ImageChanged?.Invoke(this, isFaulted);
        }

        [UsedImplicitly, SpliceClick(Resource.Id.mainMediaImageView)]
        protected virtual void MainMediaImageViewOnClick(object sender, EventArgs eventArgs)
        {
            // The gallery gets only this main media, at index 0, with its full-size MainMediaUrl
            // task and its caption. It passes null where GalleryBlock passes VideoUrl and
            // YouTubeVideoUrl.
            var galleryItems = new List<GalleryItem>
            {
                new GalleryItem(ViewModel.IsMainMediaVideo, 
                ViewModel.MainMediaUrl, 
                ViewModel.MainMediaCaption,
                null,
                null,
                false)
            };
            
            var payload = new GalleryActivityPayload(startIndex: 0, galleryItems: galleryItems);
            InvokeBlockClicked(payload);
        }
    }
}
