// Stand-in for Android.Widget and Android.Webkit (Mono.Android): widgets keep text, image source, progress and rows; lists ask their adapters for rows.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal override ViewGroup.LayoutParams NewLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// The gravity argument is dropped here, while Android's FrameLayout.LayoutParams keeps
            /// it as the child's Gravity.
            /// </summary>
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { }
        }
    }

    public enum Orientation { Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Orientation Orientation { get; set; }

        internal override ViewGroup.LayoutParams NewLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        private string _text = "";
        private Java.Lang.ICharSequence _formatted;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) => _text = (attrs as XmlAttrs)?.Resolved("text") ?? "";
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

        public string Text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => _formatted;
            set { _formatted = value; Text = value?.ToString(); }
        }

        public Paint Paint { get; } = new Paint();
        public int CompoundDrawablePadding { get; set; }

        /// <summary>
        /// This does nothing in the stub, whereas Android recolors the text.
        /// </summary>
        public void SetTextColor(Color color) { }
        /// <summary>
        /// This always gives four nulls, whereas Android gives the left, top, right and bottom
        /// drawables set on the view.
        /// </summary>
        public Drawable[] GetCompoundDrawables() => new Drawable[4];
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public class RadioButton : Button
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) => Source = (attrs as XmlAttrs)?.Get("src");
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>What the view shows: "@drawable/name", a file or a URI.</summary>
        internal string Source { get; set; }

        public Matrix ImageMatrix { get; set; } = new Matrix();

        public virtual void SetImageBitmap(Bitmap bm) => Source = bm?.Source;
        public void SetImageDrawable(Drawable drawable) => Source = drawable?.Source;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        private int _progress;

        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int Max { get; set; } = 100;

        public int Progress
        {
            get => _progress;
            set => SetProgress(value, false);
        }

        internal void SetProgress(int value, bool fromUser)
        {
            value = Math.Max(0, Math.Min(value, Max));
            if (value == _progress) return;
            _progress = value;
            OnProgress(value, fromUser);
        }

        internal virtual void OnProgress(int value, bool fromUser) { }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        internal override void OnProgress(int value, bool fromUser) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(value, fromUser));

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(int progress, bool fromUser) { Progress = progress; FromUser = fromUser; }

            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    public abstract class BaseAdapter<T> : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract T this[int position] { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object
    {
        public abstract int GroupCount { get; }
        public abstract bool HasStableIds { get; }
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
    }

    /// <summary>Rows are every group's view, and the child views of expanded groups, kept as children.</summary>
    public class ExpandableListView : ViewGroup
    {
        private readonly HashSet<int> _expanded = new HashSet<int>();
        private BaseExpandableListAdapter _adapter;
        internal readonly List<(int Group, int Child, View Row)> Rows = new List<(int, int, View)>();

        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<GroupExpandEventArgs> GroupExpand;

        public void SetAdapter(BaseExpandableListAdapter adapter)
        {
            _adapter = adapter;
            _expanded.Clear();
            Populate();
        }

        public bool ExpandGroup(int groupPosition)
        {
            if (_adapter == null || groupPosition < 0 || groupPosition >= _adapter.GroupCount || !_expanded.Add(groupPosition)) return false;
            Populate();
            GroupExpand?.Invoke(this, new GroupExpandEventArgs(groupPosition));
            return true;
        }

        public bool CollapseGroup(int groupPosition)
        {
            if (!_expanded.Remove(groupPosition)) return false;
            Populate();
            return true;
        }

        public bool IsGroupExpanded(int groupPosition) => _expanded.Contains(groupPosition);

        private void Populate()
        {
            RemoveAllViews();
            Rows.Clear();
            for (var g = 0; g < (_adapter?.GroupCount ?? 0); g++)
            {
                // Every row is built with a null convertView, so adapters never get a recycled row
                // as they can on Android.
                Add(g, -1, _adapter.GetGroupView(g, _expanded.Contains(g), null, this));
                if (!_expanded.Contains(g)) continue;
                var count = _adapter.GetChildrenCount(g);
                for (var c = 0; c < count; c++) Add(g, c, _adapter.GetChildView(g, c, c == count - 1, null, this));
            }
        }

        private void Add(int group, int child, View row)
        {
            if (row == null) return;
            Rows.Add((group, child, row));
            AddView(row);
        }

        public class GroupExpandEventArgs : EventArgs
        {
            public GroupExpandEventArgs(int groupPosition) { GroupPosition = groupPosition; }
            public int GroupPosition { get; }
        }
    }

    /// <summary>Plays nothing; keeps the video it was given.</summary>
    public class VideoView : View
    {
        public VideoView(Context context) : base(context) { }

        internal string Source { get; private set; }
        internal bool Playing { get; private set; }

        public void SetVideoURI(Net.Uri uri) => Source = uri?.ToString();
        public void Start() => Playing = true;
    }

    public class ShareActionProvider : ActionProvider
    {
        private readonly Context _context;
        private Intent _intent;

        public ShareActionProvider(Context context) : base(context) { _context = context; }

        public void SetShareIntent(Intent shareIntent) => _intent = shareIntent;

        /// <summary>
        /// The item was tapped: the system's share sheet opens with the intent's text. The sheet is a
        /// translucent activity, so the screen below is paused (not stopped) until it closes.
        /// </summary>
        internal bool Share()
        {
            if (_intent == null) return false;
            // The sheet is an alert dialog that shows only the shared text and offers no apps to
            // pick, unlike Android, which lists share targets.
            var sheet = new App.AlertDialog.Builder(_context).SetTitle("Share with").SetMessage(_intent.GetStringExtra(Intent.ExtraText)).Create();
            if (_context is App.Activity below)
            {
                App.ActivityStack.Safe(below.PerformPause);
                sheet.Dismissed = () => App.ActivityStack.Safe(below.PerformResume);
            }
            sheet.Show();
            return true;
        }
    }
}

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>The HTML last loaded.</summary>
        internal string Html { get; private set; }

        /// <summary>
        /// Nothing is fetched: Html becomes a link to the URL, where Android would load the page.
        /// </summary>
        public void LoadUrl(string url) => Html = $"<a href=\"{url}\">{url}</a>";
        /// <summary>As Android: unless the encoding is base64, data is read as a URL-encoded data: URL, so '#' ends it and %xx is decoded.</summary>
        public void LoadData(string data, string mimeType, string encoding)
            => Html = encoding == "base64" ? System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data)) : Uri.UnescapeDataString(data.Split('#')[0]);
        /// <summary>
        /// The data is kept as it is and the other arguments are ignored, whereas Android resolves
        /// relative links against the base URL.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Html = data;
        /// <summary>
        /// This only forgets the HTML, whereas Android frees the view, which must not be used
        /// after.
        /// </summary>
        public void Destroy() => Html = null;
    }
}
