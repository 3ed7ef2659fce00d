/*
 * Binds a tour group header row and drives its expand and collapse look by rewriting layout
 * heights. SetContent fills the title, description and row image, hides the description, and
 * stores its measured height and a 74 dp collapsed image height. OnGroupExpanded and
 * OnGroupCollapsed then apply those stored sizes. Because of this shared state, SetContent must
 * run before either of them for the same bind, which is the order the adapter uses. Both also set
 * the indicator's selected state and the model's Animated flag.
 */
using Android;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Genetics;
using Genetics.Attributes;
using JetBrains.Annotations;
using Cydanor.Media.ViewModels;
using Fluid.Android.Helpers;
using Renlavel.Android.Extensions;
using Renlavel.Android.Helpers;
using Renlavel.Android.ViewModels;

namespace Renlavel.Android.Activities.Adapters.ViewProviders
{
    public class GroupExpandableListViewProvider : Java.Lang.Object
    {
        [UsedImplicitly]
        [Splice(Resource.Id.listGroupDescriptionTitle)]
        public TextView ListGroupDescriptionTitle;

        [UsedImplicitly]
        [Splice(Resource.Id.listGroupDescriptionTextView)]
        public TextView ListGroupDescriptionTextView;

        [UsedImplicitly]
        [Splice(Resource.Id.listRowDescriptionContainer)]
        public RelativeLayout ListGroupDescriptionContainer;

        [UsedImplicitly]
        [Splice(Resource.Id.listRowImageContainer)]
        public RelativeLayout ListGroupImageContainer;

        [UsedImplicitly]
        [Splice(Resource.Id.groupIndicatorImageView)]
        public ImageView GroupIndicatorImageView;

        [UsedImplicitly]
        [Splice(Resource.Id.listRowImageMedia)]
        public CustomImageView ListRowImageMedia;

        /// <summary>
        /// Collapsed image height in pixels, derived from 74 dp; it stays zero until the first
        /// SetContent.
        /// </summary>
        private int _basicHeightPx;
        /// <summary>
        /// Overwritten in SetContent by the description's measured wrap-content height in pixels,
        /// which OnGroupExpanded uses as the layout height.
        /// </summary>
        private int _descriptionHeightPx = 74;

        #region IRenlavelViewProvider API

        public bool CanProvideViewFor(object model)
        {
            return model is TourGroupViewModel && model is IListable;
        }

        public int Layout => Resource.Layout.list_expandable_group_item;

        public void ConfigureView(View view)
        {
            Geneticist.Splice(this, view);
        }

        public void SetContent(Activity context, NodeViewModel viewModel)
        {
            if (viewModel != null)
            {
                if (viewModel is TourGroupViewModel model)
                {
                    // A missing title or description becomes empty text, so a recycled row shows
                    // no stale value.
                    ListGroupDescriptionTitle.Text = model.Title?.ToString().SubStringToLastSpaceInner(50) ?? string.Empty;
                    // TrimEnd removes only trailing newlines, e.g. "Intro\n\n" becomes "Intro", so
                    // they add no empty lines to the text.
                    ListGroupDescriptionTextView.Text = model.Description?.ToString().TrimEnd('\n') ?? string.Empty;
                }

                ListGroupDescriptionTextView.SetTextColor(Color.Black);
                // Invisible rather than Gone keeps the container in the layout, and it stays
                // hidden unless OnGroupExpanded shows it.
                ListGroupDescriptionContainer.Visibility = ViewStates.Invisible;
                _descriptionHeightPx = DisplayMetricsHelper.CalculateHeightForWrapContentView(context,
                    ListGroupDescriptionContainer);

                // The int cast drops any fractional part of the pixel value.
                _basicHeightPx =
                    (int)DisplayMetricsHelper.PxFromDp(context,
                        74);

                // A model that is not a tour group passes a null image source along with the
                // noImage drawables.
                ListRowImageMedia.SetImage((viewModel as TourGroupViewModel)?.TourGroupRowImage, Resource.Drawable.noImage, Resource.Drawable.noImage);
            }
        }

        #endregion

        public void OnGroupExpanded(Activity context, TourGroupViewModel model)
        {
            GroupIndicatorImageView.Selected = true;
            ListGroupDescriptionContainer.Visibility = ViewStates.Visible;

            // Playing with the the layout params to have the animation
            if (ListGroupDescriptionContainer.LayoutParameters is LinearLayout.LayoutParams descriptionLayoutParams)
            {
                // Opens the description to its measured natural height from SetContent.
                descriptionLayoutParams.Height = _descriptionHeightPx;
                ListGroupDescriptionContainer.LayoutParameters = descriptionLayoutParams;
            }

            if (ListGroupImageContainer.LayoutParameters is LinearLayout.LayoutParams imageLayoutParams)
            {
                // Image height is 63% of the current width, e.g. a 1000 px wide container gets 630
                // px; the int cast truncates.
                imageLayoutParams.Height = (int) (0.63f * ListGroupImageContainer.Width); // ugly hardcode
                ListGroupImageContainer.LayoutParameters = imageLayoutParams;
            }

            model.Animated = true;
        }

        public void OnGroupCollapsed(Activity context, TourGroupViewModel model)
        {
            GroupIndicatorImageView.Selected = false;

            // Playing with the the layout params to have the animation
            if (ListGroupDescriptionContainer.LayoutParameters is LinearLayout.LayoutParams descriptionLayoutParams)
            {
                // Zero height hides the description without changing its visibility.
                descriptionLayoutParams.Height = 0;
                ListGroupDescriptionContainer.LayoutParameters = descriptionLayoutParams;
            }

            if (ListGroupImageContainer.LayoutParameters is LinearLayout.LayoutParams imageLayoutParams)
            {
                // Restores the collapsed image height computed in SetContent.
                imageLayoutParams.Height = _basicHeightPx;
                ListGroupImageContainer.LayoutParameters = imageLayoutParams;
            }

            model.Animated = false;
        }
    }
}
