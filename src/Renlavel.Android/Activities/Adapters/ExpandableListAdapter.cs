/*
 * Feeds an Android expandable list from a list of tour groups. A GroupExpandableListViewProvider
 * binds each group row and a ChildExpandableListViewProvider binds each child row. Each provider
 * is cached in its row view's Tag, so a recycled view reuses its provider instead of inflating and
 * splicing again. The activity is held weakly; once it is gone, the view methods return the given
 * view without inflating or binding. Child row clicks go from the provider through OnClick into
 * the ItemClick event, and OnDestroy empties the model list and forces a collection.
 */
#region

using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Renlavel.Android.Activities.Adapters.ViewProviders;
using Renlavel.Android.Helpers;
using Renlavel.Android.ViewModels;
using Cydanor.Media.ViewModels;

#endregion

namespace Renlavel.Android.Activities.Adapters
{
    public class ExpandableListAdapter : BaseExpandableListAdapter, IRecycleListAdapter
    {
        public ExpandableListAdapter(Activity context, List<TourGroupViewModel> models)
        {
            // Held weakly so the adapter does not keep the activity alive; each view method checks
            // TryGetTarget before inflating.
            Activity = new WeakReference<Activity>(context);
            Models = models;
        }
        
        protected WeakReference<Activity> Activity { get; set; }
        public List<TourGroupViewModel> Models { get; set; }

        #region BaseExpandableListAdapter API

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // An index outside Models throws.
            var group = Models[groupPosition];
            // A null entry in Models yields no child object rather than throwing.
            if (group != null)
            {
                var child = group.Children[childPosition];
                return new JavaObjectWrapper<NodeViewModel> {Obj = child};
            }

            return null;
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Ids are positions, so they shift when the lists change; HasStableIds returning false
            // matches this.
            return childPosition;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            var group = Models[groupPosition];
            // A null group counts as having no children, e.g. Models [g, null] gives 0 for group
            // 1.
            return group?.Children.Count ?? 0;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView,
                                          ViewGroup parent)
        {
            ChildExpandableListViewProvider provider = null;
            // Only a view tagged with this provider type is reused as-is; otherwise a fresh
            // provider is made.
            if (convertView?.Tag is ChildExpandableListViewProvider)
            {
                provider = (ChildExpandableListViewProvider) convertView.Tag;
            }

            Activity.TryGetTarget(out Activity activity);
            var group = Models[groupPosition];

            if (activity != null)
            {
                var model = group.Children[childPosition];
                if (provider == null)
                {
                    provider = new ChildExpandableListViewProvider();
                    if (convertView == null)
                    {
                        // Inflated with no parent; the provider is spliced once, wired to OnClick
                        // and cached in Tag for later reuse.
                        convertView = activity.LayoutInflater.Inflate(provider.Layout, null);
                        provider.ConfigureView(convertView, OnClick);
                        convertView.Tag = provider;
                    }
                }

                // Binding runs on every call, new or recycled, so the row always shows the child
                // at this position.
                provider.SetContent(activity, model);
            }

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            var group = Models[groupPosition];
            return new JavaObjectWrapper<Object> {Obj = group};
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            GroupExpandableListViewProvider provider = null;
            if (convertView?.Tag is GroupExpandableListViewProvider)
            {
                provider = (GroupExpandableListViewProvider) convertView.Tag;
            }
            Activity.TryGetTarget(out Activity activity);
            var group = Models[groupPosition];

            if (activity != null)
            {
                if (provider == null)
                {
                    provider = new GroupExpandableListViewProvider();
                    if (convertView == null)
                    {
                        convertView = activity.LayoutInflater.Inflate(provider.Layout, null);
                        provider.ConfigureView(convertView);
                        convertView.Tag = provider;
                    }
                }

                // SetContent must come before the expand or collapse call, which uses the heights
                // it measures.
                provider.SetContent(activity, group);
                // The expanded state is reapplied on each bind, because a recycled view may still
                // carry another group's state.
                if (isExpanded)
                {
                    provider.OnGroupExpanded(activity, group);
                }
                else
                {
                    provider.OnGroupCollapsed(activity, group);
                }
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        #endregion


        public override int GroupCount => Models.Count;
        public override bool HasStableIds => false;

        public event EventHandler<object> ItemClick;

        public void OnClick(object model)
        {
            ItemClick?.Invoke(this, model);
        }

        public void OnDestroy()
        {
            // Clears the list object itself, so a caller that handed this list to the constructor
            // sees it emptied too.
            Models.Clear();
            // since there is no sure way to make things get collected, force it 
            GC.Collect();
        }
    }
}
