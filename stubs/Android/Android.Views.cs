// Stand-in for Android.Views (Mono.Android): a view is an object with an id, children, visibility, enabled state and handlers; layouts are inflated from the app's Resources/layout XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { CenterVertical = 16 }

    public enum LayerType { None = 0 }

    public enum WindowFeatures { ActionBarOverlay = 9 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, PointerDown = 5, PointerUp = 6 }

    public interface IViewParent { }

    public class CalledFromWrongThreadException : Exception
    {
        public CalledFromWrongThreadException() : base("Only the original thread that created a view hierarchy can touch its views.") { }
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private MotionEvent() { }
        public MotionEventActions Action { get; private set; }
        public MotionEventActions ActionMasked => Action & (MotionEventActions)0xff;
        /// <summary>
        /// Coordinates are always 0 here, while Android reports where the pointer is.
        /// </summary>
        public float GetX() => 0;
        public float GetY() => 0;
        public float GetX(int pointerIndex) => 0;
        public float GetY(int pointerIndex) => 0;
    }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// Always returns true here, while Android throws if the window's content has already been
        /// set.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        private EventHandler _click;

        public View(Context context) { Context = context; }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (!(attrs is XmlAttrs a)) return;
            Id = a.Id;
            Visibility = a.Get("visibility") == "gone" ? ViewStates.Gone : a.Get("visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            Enabled = a.Get("enabled") != "false";
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public virtual int Id { get; set; } = NoId;
        public Java.Lang.Object Tag { get; set; }
        private ViewStates _visibility;

        /// <summary>As Android's view root: a view on an activity's screen changes only on the UI thread.</summary>
        public ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (!UiThread.IsCurrent && OnScreen) throw new CalledFromWrongThreadException();
                _visibility = value;
            }
        }

        private bool OnScreen
        {
            get
            {
                var root = this;
                while (root.Parent is View parent) root = parent;
                return root.Context is Activity activity && activity.Content == root;
            }
        }

        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Selected { get; set; }
        public float Alpha { get; set; } = 1;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        /// <summary>
        /// Width and both paddings are always 0 here, whereas Android returns the laid-out width
        /// and the padding that was set.
        /// </summary>
        public int Width => 0;
        public int PaddingLeft => 0;
        public int PaddingRight => 0;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        protected virtual int RightPaddingOffset => 0;

        /// <summary>True when this view and every parent are visible.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || ((View)Parent).IsShown);

        public event EventHandler Click
        {
            add { _click += value; Clickable = true; }
            remove { _click -= value; }
        }

        public event EventHandler<TouchEventArgs> Touch;

        public bool PerformClick()
        {
            var click = _click;
            click?.Invoke(this, EventArgs.Empty);
            return click != null;
        }

        public View FindViewById(int id) => id == NoId ? null : Find(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        internal virtual View Find(int id) => id == Id ? this : null;

        /// <summary>
        /// Both do nothing here, while Android changes the view's background and its rendering
        /// layer.
        /// </summary>
        public void SetBackgroundColor(Color color) { }
        public void SetLayerType(LayerType layerType, Paint paint) { }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>
        /// Takes the spec's size whatever its mode, whereas Android's default uses the suggested
        /// minimum size when the mode is unspecified.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        /// <summary>
        /// Always false here, and Touch is never raised, whereas Android delivers the event to
        /// touch listeners and OnTouchEvent.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) => false;

        public override string ToString() => $"{GetType().Name}#{ResourceTable.Name(Id) ?? Id.ToString(CultureInfo.InvariantCulture)}";

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
        }

        public class TouchEventArgs : EventArgs
        {
            public MotionEvent Event { get; }
        }
    }

    public enum MeasureSpecMode { Unspecified = 0, AtMost = unchecked((int)0x80000000) }

    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child) => AddView(child, child.LayoutParameters ?? NewLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));

        public void AddView(View child, LayoutParams @params)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params;
            child.Parent = this;
            _children.Add(child);
        }

        public void RemoveView(View view)
        {
            if (_children.Remove(view)) view.Parent = null;
        }

        public void RemoveAllViews()
        {
            _children.ForEach(c => c.Parent = null);
            _children.Clear();
        }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

        /// <summary>
        /// Children added without parameters get MarginLayoutParams here, while Android's ViewGroup
        /// default is plain LayoutParams.
        /// </summary>
        internal virtual LayoutParams NewLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        internal override View Find(int id)
        {
            if (id == Id) return this;
            foreach (var child in _children.ToList())
            {
                var found = child.Find(id);
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            /// <summary>
            /// The margins are ignored here, whereas Android stores them on the parameters.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom) { }
        }
    }

    /// <summary>The attributes of one layout element, by name without namespace.</summary>
    internal sealed class XmlAttrs : IAttributeSet
    {
        private readonly Dictionary<string, string> _values;
        private readonly Context _context;

        public XmlAttrs(XElement element, Context context)
        {
            _values = element.Attributes().GroupBy(a => a.Name.LocalName).ToDictionary(g => g.Key, g => g.First().Value);
            _context = context;
        }

        public string Get(string name) => _values.TryGetValue(name, out var v) ? v : null;

        /// <summary>The attribute with @string/, @color/ ... resolved.</summary>
        public string Resolved(string name) => ResourceTable.Resolve(Get(name), _context.Resources.Configuration.Locale.Language)?.ToString();

        public int Id
        {
            get
            {
                var m = Regex.Match(Get("id") ?? "", @"^@\+?id/(\w+)$");
                var id = m.Success ? ResourceTable.Id("id", m.Groups[1].Value) : 0;
                return id == 0 ? View.NoId : id;
            }
        }

        public int Dimension(string name)
        {
            var v = Resolved(name);
            if (v == null || v == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (v == "match_parent" || v == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            var m = Regex.Match(v, @"^([\d.]+)(px)?");
            var n = m.Success ? float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
            return (int)(m.Groups[2].Success ? n : n * _context.Resources.DisplayMetrics.Density);
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly string[] ShortNamespaces =
            { "Android.Widget", "Android.Views", "Android.Webkit", "Android.Support.V4.View", "Android.Support.V4.Widget", "Android.Support.V7.Widget", "Android.Gms.Maps" };
        private static Dictionary<string, Type> s_types;

        internal LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var element = XDocument.Load(ResourceTable.File(resource, "layout"), LoadOptions.SetLineInfo | LoadOptions.SetBaseUri).Root;
            // Android throws an InflateException for a merge root unless root is given and
            // attachToRoot is true. Here the merge children go into root whatever attachToRoot
            // says.
            if (element.Name.LocalName == "merge")
            {
                AddChildren(element, root);
                return root;
            }
            var view = Create(element, root);
            AddChildren(element, view as ViewGroup);
            if (root == null || !attachToRoot) return view;
            root.AddView(view, view.LayoutParameters);
            return root;
        }

        private void AddChildren(XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                if (name == "include")
                {
                    // The include element's own attributes, such as an id or a layout size, are
                    // not applied to the included view, though Android applies them.
                    Inflate(ResourceTable.Id("layout", Regex.Replace((string)child.Attributes().First(a => a.Name.LocalName == "layout"), "^@layout/", "")), parent, true);
                    continue;
                }
                if (name == "fragment")
                {
                    AddFragment(child, parent);
                    continue;
                }
                var view = Create(child, parent);
                AddChildren(child, view as ViewGroup);
                parent.AddView(view, view.LayoutParameters);
            }
        }

        private View Create(XElement element, ViewGroup parent)
        {
            var attrs = new XmlAttrs(element, Context);
            var name = element.Name.LocalName;
            var type = FindType(name, typeof(View)) ?? throw Error(element, $"Error inflating class {name}: no such view type");
            View view;
            // A view type without a (Context, IAttributeSet) constructor is built from Context
            // alone here, while Android fails the inflation instead.
            var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            try
            {
                view = ctor != null
                    ? (View)ctor.Invoke(new object[] { Context, attrs })
                    : (View)Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { Context }, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (attrs.Id != View.NoId) view.Id = attrs.Id;
            if (parent != null) view.LayoutParameters = parent.NewLayoutParams(attrs.Dimension("layout_width"), attrs.Dimension("layout_height"));
            return view;
        }

        /// <summary>A &lt;fragment&gt; element: the fragment is added to the activity's manager and its view placed here.</summary>
        private void AddFragment(XElement element, ViewGroup parent)
        {
            var attrs = new XmlAttrs(element, Context);
            var name = attrs.Get("name") ?? attrs.Get("class");
            var type = FindType(name, typeof(Java.Lang.Object)) ?? throw Error(element, $"Error inflating fragment {name}: no such type");
            var activity = Context as Activity ?? throw Error(element, "A <fragment> needs an activity");
            var fragment = (IFragment)Activator.CreateInstance(type);
            var store = fragment is Fragment ? activity.FragmentManager.Store : ((Support.V4.App.FragmentActivity)activity).SupportFragmentManager.Store;
            store.AddInflated(fragment, attrs.Id, parent);
        }

        /// <summary>
        /// Inflation errors are InvalidOperationException here, where Android throws
        /// InflateException.
        /// </summary>
        private static Exception Error(XElement element, string message)
            => new InvalidOperationException($"Layout {element.BaseUri} line #{((System.Xml.IXmlLineInfo)element).LineNumber}: {message}");

        /// <summary>
        /// A layout name to its type: a short name from the Android view namespaces, or a full name
        /// (Java's com.google./com. prefixes dropped), matched ignoring case.
        /// </summary>
        internal static Type FindType(string name, Type baseType)
        {
            lock (ShortNamespaces)
            {
                for (var pass = 0; pass < 2; pass++)
                {
                    if (s_types == null || pass == 1)
                    {
                        // Names match ignoring case here, whereas Android's class lookup is
                        // case-sensitive.
                        s_types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                        foreach (var t in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Types).Where(t => typeof(Java.Lang.Object).IsAssignableFrom(t)))
                            s_types[t.FullName.Replace('+', '.')] = t;
                    }
                    var candidates = name.Contains(".")
                        ? new[] { name, Regex.Replace(name, "^com\\.google\\.", ""), Regex.Replace(name, "^com\\.", "") }
                        : ShortNamespaces.Select(ns => ns + "." + name);
                    foreach (var c in candidates)
                        if (s_types.TryGetValue(c, out var type) && baseType.IsAssignableFrom(type)) return type;
                }
                return null;
            }
        }

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }

    public abstract class ActionProvider : Java.Lang.Object
    {
        protected ActionProvider(Context context) { }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        ActionProvider ActionProvider { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        IMenuItem FindItem(int id);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public int Order { get; set; }
        public ActionProvider ActionProvider { get; set; }
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        private readonly Context _context;
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public Menu(Context context) { _context = context; }

        public IMenuItem Add(int groupId, int itemId, int order, int titleRes)
        {
            var item = new MenuItem { ItemId = itemId, Order = order, Title = _context.GetString(titleRes) };
            Items.Add(item);
            Items.Sort((a, b) => a.Order.CompareTo(b.Order));
            return item;
        }

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context _context;

        internal MenuInflater(Context context) { _context = context; }

        /// <summary>Adds the &lt;item&gt;s of res/menu/NAME.xml, with a ShareActionProvider where one is named.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            // Only top-level item elements are read here, and they are added without the ordering
            // that Menu.Add applies. Android also reads groups, submenus and orderInCategory.
            foreach (var e in XDocument.Load(ResourceTable.File(menuRes, "menu")).Root.Elements().Where(e => e.Name.LocalName == "item"))
            {
                var attrs = new XmlAttrs(e, _context);
                ((Menu)menu).Items.Add(new MenuItem
                {
                    ItemId = attrs.Id,
                    Title = attrs.Resolved("title"),
                    ActionProvider = (attrs.Get("actionProviderClass") ?? "").EndsWith("ShareActionProvider") ? new Widget.ShareActionProvider(_context) : null,
                });
            }
        }
    }
}
