/*
 * Supplies tutorial pages to a view pager, one TutorialFragment per layout resource id in the
 * given list, created on demand by position.
 */
using System.Collections.Generic;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using FragmentStatePagerAdapter = Android.Support.V4.App.FragmentStatePagerAdapter;
using Java.Lang;
using Renlavel.Android.Fragments;


namespace Renlavel.Android.Activities.Adapters
{
    public class TutorialAdapter : FragmentStatePagerAdapter
    {
        readonly List<int> _layoutList;

        public TutorialAdapter (FragmentManager fm, List<int> layoutList): base(fm)
        {
            _layoutList = layoutList;
        }

        public override int Count
        {
            get { return _layoutList.Count; }
        }

        public override Fragment GetItem(int position)
        {
            return TutorialFragment.Instance(_layoutList[position]);
        }

        public override int GetItemPosition(Object objectValue)
        {
            // PositionNone makes the pager drop and recreate every page on a data change instead
            // of keeping the existing fragments.
            return PositionNone;
        }

        [System.Obsolete]
        public override void DestroyItem(View container, int position, Object objectValue)
        {
            base.DestroyItem(container, position, objectValue);
        }
    }
}
