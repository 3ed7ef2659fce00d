/*
 * Tells a list which layout to inflate for a tour view model and fills that layout's title text
 * view with the tour's title.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Renlavel.Android.ViewModels;

namespace Renlavel.Android.Activities
{
    public class ItemListTourItemViewProvider : IRenlavelViewProvider
    {
        /// <summary>
        /// Callers must check this before ConfigureView, because ConfigureView casts the model to
        /// TourViewModel and any other type throws an InvalidCastException.
        /// </summary>
        public bool CanProvideViewFor(object model)
        {
            return model is TourViewModel;
        }

        public int Layout => Resource.Layout.TourListItemLayout;

        public void ConfigureView(Activity activity, View view, object model)
        {
            var tourViewModel = (TourViewModel)model;
            view.FindViewById<TextView>(Resource.Id.TitleTextView).TextFormatted = tourViewModel.Title;
        }
    }
}
