/*
 * Base for activities that list a view model's children, either in a vertical RecyclerView or in
 * an ExpandableListView of tour groups. Subclasses build the list in CreateListView with one of
 * the two helpers; both adapters report clicks to OnItemClicked. Views are found on first use and
 * cached. OnDestroy unhooks the handlers, clears the adapters, destroys the active adapter and
 * forces a garbage collection.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Genetics.Attributes;
using JetBrains.Annotations;
using Renlavel.Android.Activities.Adapters;
using Renlavel.Android.Model;
using Renlavel.Android.ViewModels;
using Cydanor.Media.ViewModels;

namespace Renlavel.Android.Activities
{
    public abstract class ListActivityBase<TViewModel> : RenlavelActivity<TViewModel>
        where TViewModel : NodeViewModel
    {
        /// <summary>
        /// Created in OnCreate, so CreateBaseListView must not run before it.
        /// </summary>
        private RecyclerView.LayoutManager _listLayoutManager;
        private IRecycleListAdapter _listAdapter;

        private RecyclerView _recyclerView;
        /// <summary>
        /// Found on first access and cached; if the layout lacks the view, the lookup repeats and
        /// yields null.
        /// </summary>
        public RecyclerView RecyclerView => _recyclerView
                                            ?? (_recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView));

        private ExpandableListView _expandableListView;
        public ExpandableListView ExpandableListView => _expandableListView
                                                        ?? (_expandableListView =
                                                            FindViewById<ExpandableListView>(
                                                                Resource.Id.expandableListView));

        /// <summary>
        /// Without a layout argument, the SplashScreen layout is used.
        /// </summary>
        protected ListActivityBase()
            : base(Resource.Layout.SplashScreen)
        {
        }

        protected ListActivityBase(int layout) : base(layout)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _listLayoutManager = new LinearLayoutManager(this)
            {
                Orientation = LinearLayoutManager.Vertical
            };
        }

        public abstract void CreateListView();
        protected abstract void OnItemClicked(object sender, object clickedModel);

        protected void CreateBaseListView()
        {
            RecyclerView.NestedScrollingEnabled = false;
            RecyclerView.SetLayoutManager(_listLayoutManager);

            // ToList copies the children, so later changes to ViewModel.Children are not shown
            // until the list is created again.
            _listAdapter = new RenlavelListAdapter(ViewModel.Children.Cast<object>().ToList());
            _listAdapter.ItemClick += OnItemClicked;
            RecyclerView.SetAdapter((RenlavelListAdapter) _listAdapter);
            RecyclerView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Index of the last expanded group; -1 before any group has been expanded.
        /// </summary>
        private int previousGroup = -1;
        protected void CreateExpandableListView()
        {
            // Every child must be a TourGroupViewModel for this cast.
            _listAdapter = new ExpandableListAdapter(this, ViewModel.Children.Cast<TourGroupViewModel>().ToList());
            _listAdapter.ItemClick += OnItemClicked;
            ExpandableListView.SetAdapter((ExpandableListAdapter) _listAdapter);
            ExpandableListView.Visibility = ViewStates.Visible;


            // Only allow one group to be expanded at a time
            ExpandableListView.GroupExpand += OnExpandableListViewOnGroupExpand;
        }

        void OnExpandableListViewOnGroupExpand(object sender, ExpandableListView.GroupExpandEventArgs e)
        {
            // For example, expanding group 2 and then group 5 collapses 2 and leaves previousGroup
            // at 5. Re-expanding the same group collapses nothing.
            if (e.GroupPosition != previousGroup)
                ExpandableListView.CollapseGroup(previousGroup);
            previousGroup = e.GroupPosition;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_listAdapter != null)
            {
                _listAdapter.ItemClick -= OnItemClicked;
                RecyclerView?.SetAdapter(null);
                if (ExpandableListView != null)
                {
                    // The cast decides which SetAdapter overload the null argument binds to.
                    ExpandableListView.SetAdapter((ExpandableListAdapter) null);
                    ExpandableListView.GroupExpand -= OnExpandableListViewOnGroupExpand;
                }
                _listAdapter.OnDestroy();
                _listAdapter = null;
            }

            GC.Collect();
        }
    }
}
