/*
 * Binds one list row to a node view model: the title's text and color, a thumbnail image, and a
 * click that passes the view model to the callback supplied at construction. ConfigureView runs
 * for every model the row shows, so it resets each value it sets and a recycled row keeps nothing
 * from its previous item. The thumbnail is the destination image, a YouTube thumbnail, or the
 * item's list thumbnail, and each has a placeholder.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Renlavel.Android.Extensions;
using Android.Graphics.Drawables;
using Cydanor.Media.Models;
using Color = Android.Graphics.Color;
using Genetics;
using Genetics.Attributes;
using JetBrains.Annotations;
using Renlavel.Android.Constants;
using Renlavel.Android.Helpers;
using Renlavel.Android.ViewModels;
using Java.Lang;
using Cydanor.Media.ViewModels;
using Renlavel.Android.ViewModels.Question;

namespace Renlavel.Android.Activities
{
    internal class ThumbnailListItemViewProvider : RecyclerView.ViewHolder
    {
        [UsedImplicitly]
        [Splice(Resource.Id.title_textview)]
        private TextView titleTextView;

        [UsedImplicitly]
        [Splice(Resource.Id.thumbnail_CustomImageView)]
        private CustomImageView imageView;

        private readonly Action<object> _itemClickAction;
        private RenlavelNodeViewModel _viewModel;
        private Drawable destinationThumbnail;

        public virtual int Layout => Resource.Layout.ListViewItemTemplate;

        /// <summary>
        /// True only for models that are both a NodeViewModel and IListable.
        /// </summary>
        public bool CanProvideViewFor(object model) => model is NodeViewModel && model is IListable;

        public void ConfigureView(object model) 
        {
            // The row's views are spliced again on every configure call.
            this.Splice(ItemView);
            _viewModel = model as RenlavelNodeViewModel;
            var listableVM = model as IListable;

            // Removing the handler before adding it keeps a single subscription, however many
            // times the holder is reconfigured.
            ItemView.Click -= ItemView_Click;
            ItemView.Click += ItemView_Click;
            
            // Reset to black first, so a recycled row does not keep the darker color of a
            // discovered item.
            titleTextView.SetTextColor(Color.Black);

            // Change the text color for a content that has been seen
            if (_viewModel.Node.Visibility == Visibility.Discovered) 
            {
                titleTextView.SetTextColor(Color.DarkSlateGray);
            }

            if (listableVM.Title != null) 
            {
                titleTextView.Text = listableVM.Title.ToString().SubStringToLastSpaceInner();
            }
            else
            {
                titleTextView.Text = string.Empty; // a recycled holder must not keep the previous title
            }

            destinationThumbnail = ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.destination_thumbnail);
            // Articles use the article placeholder and questions use the question mark.
            var placeHolderDrawableResourceId = Resource.Drawable.list_item_article;

            if(model is QuestionViewModel) 
            {
                placeHolderDrawableResourceId = Resource.Drawable.question_mark;
            }

            // The destination case is checked first, so a destination with a YouTube video still
            // shows its own thumbnail with the destination placeholder.
            if (model is DestinationViewModel)
            {
                imageView.SetImage(listableVM.ListViewThumbnail,
                    placeholder: Resource.Drawable.destination_thumbnail,
                    fallbackResource: Resource.Drawable.destination_thumbnail);
            }
            else if (_viewModel.HasYouTubeVideo)
            {
                // The thumbnail URL is derived from the video URL at the small size.
                var thumbnailUri = UrlHelper.YouTubeThumbnailUrlFromVideoUrl(
                    _viewModel.YouTubeVideoUrl,
                    YouTubeFormat.Small);
                imageView.SetImage(thumbnailUri,
                    placeholder: placeHolderDrawableResourceId,
                    fallbackResource: placeHolderDrawableResourceId);
            }
            else 
            {
                imageView.SetImage(
                    listableVM.ListViewThumbnail, 
                    placeholder: placeHolderDrawableResourceId,
                    fallbackResource: placeHolderDrawableResourceId);
            }
        }

        void ItemView_Click(object sender, EventArgs e) 
        {
            // Passes the view model that was last configured on this holder.
            _itemClickAction(_viewModel);
        }

        public ThumbnailListItemViewProvider(View itemView, Action<object> itemClickAction)
            : base(itemView) => _itemClickAction = itemClickAction;
    }

}
