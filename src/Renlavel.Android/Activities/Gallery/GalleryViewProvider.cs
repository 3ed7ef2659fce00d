/*
 * Fills a LinearLayout with one inflated thumbnail view per gallery item, held from the
 * constructor. FillGallery first calls EmptyGallery, so the caller must pass the same click
 * handler each time for the old subscriptions to be removed. Each view shows a spinner until its
 * image loads, then a play icon for videos, and carries its item index in Tag for the click
 * handler.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Fluid.Android;
using Renlavel.Android.Constants;
using Renlavel.Android.Helpers;
using Renlavel.Android.ViewModels;

namespace Renlavel.Android.Activities.Gallery
{
	public class GalleryViewProvider
	{
		private List<GalleryItemViewModel> items;

		public List<GalleryItemViewModel> GetItems()
		{
			return items;
		}

		private void SetItems(List<GalleryItemViewModel> value)
		{
			this.items = value;
		}

		public GalleryViewProvider(List<GalleryItemViewModel> items)
		{
			SetItems(items);
		}

		/// <summary>
		/// A null layout is skipped. Otherwise each child loses the handler, any CustomImageView
		/// child drops its bitmap and is disposed, and all children are removed.
		/// </summary>
		public void EmptyGallery(LinearLayout layout, EventHandler clickHandler)
		{
			if (layout != null)
			{
				foreach (var childView in layout.GetChildViews())
				{
					childView.Click -= clickHandler;
					if (childView is CustomImageView)
					{
						(childView as CustomImageView).SetImageBitmap(null);
						(childView as CustomImageView).Dispose();
					}
				}
				layout.RemoveAllViews();
			}
		}

		public void FillGallery(Context context, int resLayout, LinearLayout layout, EventHandler clickHandler)
		{
			EmptyGallery(layout, clickHandler);

			var itemCount = GetItems().Count;
			// An empty list hides the whole layout and adds nothing.
			if (itemCount == 0)
			{
				layout.Visibility = ViewStates.Gone;
				return;
			}

			// Shown again in case an earlier empty list hid it.
			layout.Visibility = ViewStates.Visible;

			for (var i = 0; i < itemCount; i++)
			{
				var item = GetItems()[i];

				var view = new View(context);
				var parent = new FrameLayout(context);
				var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
				if (inflater != null)
					view = inflater.Inflate(resLayout, parent, true);

				var image = view.FindViewById<AspectRatioImageView>(Resource.Id.thumbnail_image);
				var mainMediaPlayImageView = view.FindViewById<ImageView>(Resource.Id.galleryPlayImageView);
				var circleProgressBar = view.FindViewById<ProgressBar>(Resource.Id.circular_progress_view);

				mainMediaPlayImageView.Visibility = ViewStates.Invisible;
				circleProgressBar.Visibility = ViewStates.Visible;

				// The spinner is hidden whether the load succeeded or failed.
				image.ImageChanged += delegate(object sender, bool isFaulted)
				{
					circleProgressBar.Visibility = ViewStates.Gone;

					// The play icon is shown only for video items, and only when the image loaded
					// without a fault.
					if ((isFaulted == false) && (item.IsGalleryMediaVideo))
					{
						mainMediaPlayImageView.Visibility = ViewStates.Visible;
					}
				};

				// YouTube items use the small thumbnail derived from the video URL. Other items
				// use their own Thumbnail, with the video placeholder drawable as the fallback.
				if (item.HasYouTubeVideo)
				{
					var youTubeThumbnailUri = UrlHelper.YouTubeThumbnailUrlFromVideoUrl(item.YouTubeVideoUrl, YouTubeFormat.Small);
					image.SetImage(youTubeThumbnailUri, Resource.Drawable.DefaultVideoPlaceholder);
				}
				else
				{
					image.SetImage(item.Thumbnail, Resource.Drawable.DefaultVideoPlaceholder, Resource.Drawable.DefaultVideoPlaceholder);
				}

				// The loop index is stored so the shared click handler can tell which item was
				// tapped; for example, the third thumbnail carries Tag 2.
				view.Tag = i;
				view.Click += clickHandler;
				layout.AddView(view);
			}
		}
	}
}
