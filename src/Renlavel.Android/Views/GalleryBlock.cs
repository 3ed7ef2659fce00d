/*
 * Fills a spliced LinearLayout with gallery item views through a GalleryViewProvider. When an item
 * is tapped, it raises BlockClicked with a GalleryActivityPayload that lists every item and starts
 * at the tapped position. ClearContent uses the provider created in SetContent to remove the views
 * and handlers, so ClearContent must follow SetContent.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Renlavel.Android.Activities;
using Renlavel.Android.Activities.Gallery;
using Renlavel.Android.Parcels;
using Renlavel.Android.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Genetics;
using Genetics.Attributes;
using JetBrains.Annotations;

namespace Renlavel.Android.Views
{
    public class GalleryBlock : Block
    {
        private GalleryViewProvider _galleryViewProvider;

        [UsedImplicitly, Splice(Resource.Id.ImageGalleryLinearLayout)]
        public LinearLayout ImageGalleryLinearLayout;

        public GalleryBlock(Context context) : base(context)
        {
            Initialize(context, Resource.Layout.Gallery);
        }

        public GalleryBlock(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, Resource.Layout.Gallery);
        }

        public GalleryBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, Resource.Layout.Gallery);
        }

        protected void Initialize(Context context, int resLayout)
        {
            base.Initialize(context, resLayout);

            Geneticist.Splice(this);
        }

        public void SetContent(List<GalleryItemViewModel> galleryItems)
        {
            this._galleryViewProvider = new GalleryViewProvider(galleryItems);
            this._galleryViewProvider.FillGallery(Context, Resource.Layout.GalleryItem, ImageGalleryLinearLayout, this.ImageGalleryItemOnClick);
        }

        public override void ClearContent()
        {
            this._galleryViewProvider.EmptyGallery(ImageGalleryLinearLayout, this.ImageGalleryItemOnClick);
            Geneticist.Sever(this);
        }

        private void ImageGalleryItemOnClick(object sender, EventArgs eventArgs)
        {
            // The tapped view's Tag must hold its int position; e.g. Tag 2 opens the gallery at
            // the third item.
            int position = (int)((FrameLayout)sender).Tag;
            // Rebuilds the whole list on each tap and passes false as every GalleryItem's last
            // argument, the same value MediaBlock passes.
            var galleryItems = this._galleryViewProvider.GetItems().Select(i => new GalleryItem(i.IsGalleryMediaVideo, i.Image, i.Description, i.VideoUrl, i.YouTubeVideoUrl, false)).ToList();
            var payload = new GalleryActivityPayload(position, galleryItems);
            InvokeBlockClicked(payload);
        }
    }
}
