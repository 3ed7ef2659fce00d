/*
 * Binds one child row of the tour list. Fields are spliced from the row view once, then SetContent
 * fills the title, its colour and the thumbnail on each bind. The provider keeps the last bound
 * model and the click callback, so a tap on the row sends that model to the adapter's handler.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Genetics;
using Genetics.Attributes;
using JetBrains.Annotations;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;
using Color = Android.Graphics.Color;
using Fluid.Android.Helpers;
using Renlavel.Android.Extensions;
using Renlavel.Android.Helpers;
using Renlavel.Android.ViewModels;

namespace Renlavel.Android.Activities.Adapters.ViewProviders
{
    internal class ChildExpandableListViewProvider : Java.Lang.Object
    {
        [UsedImplicitly]
        [Splice(Resource.Id.listChildTitle)]
        public TextView TitleTextView;

        [UsedImplicitly]
        [Splice(Resource.Id.listRowImageMedia)]
        public CustomImageView ImageView;

        private Action<object> _itemClickAction;
        private RenlavelNodeViewModel _viewModel;

        public virtual int Layout => Resource.Layout.list_expandable_child_item;

        public void ConfigureView(View view, Action<object> itemClickAction)
        {
            Geneticist.Splice(this, view);
            _itemClickAction = itemClickAction;
            // Removing before adding keeps a single subscription if ConfigureView runs again on
            // the same view.
            view.Click -= ItemView_Click;
            view.Click += ItemView_Click;
        }

        public void SetContent(Activity context, object model)
        {
            // A model of any other type leaves _viewModel null, so the title becomes empty and the
            // image falls back to the noImage drawables.
            _viewModel = model as RenlavelNodeViewModel;

            var viewable = _viewModel as IListable;
            
            // Reset to black first, since a recycled row may still hold the grey of a discovered
            // node.
            TitleTextView.SetTextColor(Color.Black);
            if (_viewModel?.Node.Visibility == Visibility.Discovered)
            {
                TitleTextView.SetTextColor(Color.DarkSlateGray);
            }
            
            if(viewable?.Title != null)
                TitleTextView.Text =  viewable.Title.ToString().SubStringToLastSpaceInner(65);
            else
                TitleTextView.Text = string.Empty; // a recycled row must not keep the previous title


            if (_viewModel != null && _viewModel.HasYouTubeVideo)
            {
                // A YouTube video takes priority over the listed thumbnail, and list rows request
                // the Small format.
                var thumbnailUrl = UrlHelper.YouTubeThumbnailUrlFromVideoUrl(_viewModel.YouTubeVideoUrl,
                    Constants.YouTubeFormat.Small);

                ImageView.SetImage(thumbnailUrl, Resource.Drawable.noImage, Resource.Drawable.noImage);
            }
            else
            {
                ImageView.SetImage(viewable?.ListViewThumbnail, Resource.Drawable.noImage, Resource.Drawable.noImage);
            }
        }

        public bool CanProvideViewFor(object model)
        {
            // True only for models that are both node view models and listable.
            return model is NodeViewModel && model is IListable;
        }

        private void ItemView_Click(object sender, EventArgs e)
        {
            // Reports the model bound most recently, so a recycled row reports its current child.
            // That model is null when the bound object was not a RenlavelNodeViewModel.
            _itemClickAction(_viewModel);
        }
    }
}
