// Stand-in for the Android support libraries (Android.Support.V4.App/Content/View/Widget, Android.Support.V7.Widget): fragments, pagers, recycler views and local broadcasts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(new FragmentStore(this));
            Stores.Add(SupportFragmentManager.Store);
        }

        public FragmentManager SupportFragmentManager { get; }
    }

    public class Fragment : Java.Lang.Object, IFragment
    {
        private readonly FragmentRecord _record = new FragmentRecord();
        FragmentRecord IFragment.Record => _record;

        public FragmentActivity Activity => (FragmentActivity)_record.Host;
        public Context Context => _record.Host;
        public Views.View View => _record.View;
        public Bundle Arguments { get; set; }

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentStore Store;

        internal FragmentManager(FragmentStore store) { Store = store; }

        /// <summary>
        /// Always 0 here, and PopBackStackImmediate always returns false, because no back stack is
        /// kept, unlike the support library, which counts transactions added with addToBackStack.
        /// </summary>
        public int BackStackEntryCount => 0;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(Store);
        public bool PopBackStackImmediate() => false;
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentStore _store;
        private readonly List<Action> _ops = new List<Action>();

        internal FragmentTransaction(FragmentStore store) { _store = store; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            _ops.Add(() => _store.Replace(containerViewId, fragment));
            return this;
        }

        public int Commit()
        {
            var ops = _ops.ToList();
            _store.Enqueue(() => ops.ForEach(op => op()));
            // Returns 0 here, whereas the support library returns a negative number unless the
            // transaction was added to the back stack.
            return 0;
        }
    }

    /// <summary>Each page is the fragment GetItem gives, added to the pager and removed when the page is dropped.</summary>
    public abstract class FragmentStatePagerAdapter : V4.View.PagerAdapter
    {
        private readonly FragmentManager _manager;

        protected FragmentStatePagerAdapter(FragmentManager fm) { _manager = fm; }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            _manager.Store.Add(fragment, container.Id, null, container);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue) => _manager.Store.Remove((Fragment)objectValue);
    }

    /// <summary>Every permission is granted here, so the result comes back granted.</summary>
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
            => UiThread.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Always granted here, whatever the permission, whereas Android answers for each
        /// permission and app.
        /// </summary>
        public static int CheckSelfPermission(Context context, string permission) => (int)Permission.Granted;
        public static Drawable GetDrawable(Context context, int id) => new Drawable("@drawable/" + ResourceTable.Name(id));
        public static int GetColor(Context context, int id) => context.Resources.GetColorValue(id);
    }

    /// <summary>Broadcasts within the process, delivered on the UI thread with the Application as context.</summary>
    public class LocalBroadcastManager : Java.Lang.Object
    {
        private static LocalBroadcastManager s_instance;
        private readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> _receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public static LocalBroadcastManager GetInstance(Context context)
        {
            lock (typeof(LocalBroadcastManager)) return s_instance ?? (s_instance = new LocalBroadcastManager());
        }

        internal static void Reset() => s_instance = null;

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (_receivers) _receivers.Add((receiver, filter));
        }

        public bool SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            // Only the action is matched here, whereas the support library matches the whole
            // IntentFilter, including categories and data.
            lock (_receivers) targets = _receivers.Where(r => r.Filter.Action == intent.Action).Select(r => r.Receiver).ToList();
            targets.ForEach(r => UiThread.Post(() => r.OnReceive(AndroidHost.Application, intent)));
            return targets.Count > 0;
        }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionNone = -2;

        public abstract int Count { get; }
        public virtual int GetItemPosition(Java.Lang.Object @object) => -1;
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");

        [Obsolete]
        public virtual void DestroyItem(Views.View container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method destroyItem was not overridden");

#pragma warning disable 612
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => DestroyItem((Views.View)container, position, @object);
#pragma warning restore 612
    }

    /// <summary>Holds the pages within OffscreenPageLimit (at least 1) of the current one as its children.</summary>
    public class ViewPager : ViewGroup
    {
        private readonly Dictionary<int, Java.Lang.Object> _pages = new Dictionary<int, Java.Lang.Object>();
        private PagerAdapter _adapter;
        private int _current;
        private int _offscreenPageLimit = 1;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                foreach (var page in _pages.ToList()) _adapter.DestroyItem(this, page.Key, page.Value);
                _pages.Clear();
                _adapter = value;
                _current = 0;
                Populate();
            }
        }

        /// <summary>The view of the page shown now.</summary>
        internal Views.View CurrentPage => _pages.TryGetValue(_current, out var page) ? (page as IFragment)?.Record.View ?? page as Views.View : null;

        public int CurrentItem
        {
            get => _current;
            set => SetCurrentItem(value, true);
        }

        public int OffscreenPageLimit
        {
            get => _offscreenPageLimit;
            set { _offscreenPageLimit = value; Populate(); }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            _current = _adapter == null ? 0 : Math.Max(0, Math.Min(item, _adapter.Count - 1));
            Populate();
        }

        private void Populate()
        {
            if (_adapter == null) return;
            var limit = Math.Max(1, _offscreenPageLimit);
            foreach (var page in _pages.Where(p => Math.Abs(p.Key - _current) > limit).ToList())
            {
                _pages.Remove(page.Key);
                _adapter.DestroyItem(this, page.Key, page.Value);
            }
            for (var i = Math.Max(0, _current - limit); i <= Math.Min(_adapter.Count - 1, _current + limit); i++)
                if (!_pages.ContainsKey(i)) _pages[i] = _adapter.InstantiateItem(this, i);
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Support.V7.Widget
{
    /// <summary>Asks its adapter for every row when the adapter is set or notified and keeps the rows as its children.</summary>
    public class RecyclerView : ViewGroup
    {
        private Adapter _adapter;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool NestedScrollingEnabled { get; set; } = true;

        /// <summary>
        /// The layout manager is dropped here, whereas RecyclerView needs one to lay out and scroll
        /// its rows.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) { }

        public void SetAdapter(Adapter adapter)
        {
            _adapter = adapter;
            RemoveAllViews();
            for (var i = 0; i < (_adapter?.ItemCount ?? 0); i++)
            {
                // viewType is always 0 here, whereas RecyclerView passes the adapter's
                // getItemViewType for each position.
                var holder = _adapter.OnCreateViewHolder(this, 0);
                _adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) { }

        /// <summary>
        /// Starts at 0, which is horizontal, here, whereas LinearLayoutManager(context) is vertical
        /// by default.
        /// </summary>
        public int Orientation { get; set; }
    }
}
