/*
 * Binds a list of models to list item views, keeping the activity only through a weak reference.
 * GetView reuses a recycled view, or inflates the layout the subclass picks for the model using
 * the activity's inflater. It then lets the subclass fill the view with that model.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Renlavel.Android.Activities.Adapters
{
    public abstract class ListAdapterBase : BaseAdapter<object>
    {
        protected WeakReference<Activity> Activity
        {
            get;
            set;
        }

        protected List<object> Models
        {
            get;
            set;
        }

        protected abstract int GetLayoutForModel(object model, ViewGroup parent);
        protected abstract void ConfigureExistingView(View view, object model);

        protected ListAdapterBase(Activity activity, List<object> models)
        {
            Activity = new WeakReference<Activity>(activity);
            Models = models;
        }

        public override int Count => Models.Count;
        public override object this[int position] => Models[position];

        public override long GetItemId(int position)
        {
            // The item id is the position, so ids change whenever Models is reordered.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            object model = Models[position];
            var view = convertView;

            // A view is inflated only when none is recycled and the activity still exists.
            // Otherwise ConfigureExistingView receives convertView as it is.
            if (view == null && Activity.TryGetTarget(out var activity))
            {

                int layout = GetLayoutForModel(model, parent);
                view = activity.LayoutInflater.Inflate(layout, parent, false);
            }

            ConfigureExistingView(view, model);
            return view;
        }
    }
}
