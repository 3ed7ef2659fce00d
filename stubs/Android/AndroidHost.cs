// Stand-in host API: what the device console (stubs/Device) uses to start the app headless, read its screen and feed it input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Bluetooth.LE;
using Android.Content;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ZXing.Mobile;

namespace Android.App
{
    /// <summary>
    /// Settings first (folders, the app's Resource type), then Start. Every input runs on the UI
    /// thread and returns whether it reached something; WaitIdle lets the app settle after it.
    /// Indexes (rows, markers) count from 0.
    /// </summary>
    public static class AndroidHost
    {
        /// <summary>The app's Resources folder (layout, values, xml, menu).</summary>
        public static string ResourcesDir = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string AssetsDir = Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string ManifestPath = Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml");
        /// <summary>The device's data folder: shared_prefs, files, cache.</summary>
        public static string DataDir = Path.Combine(Path.GetTempPath(), "android-device");
        /// <summary>The app's Resource class (nested Layout, Id, String ...); by default NAMESPACE.Resource beside the Application class.</summary>
        public static Type ResourceType;
        public static string DeviceLanguage = "en";
        /// <summary>Where Android.Util.Log writes; null drops the lines.</summary>
        public static TextWriter Logcat = Console.Error;

        internal static readonly List<Dialog> DialogList = new List<Dialog>();
        private static readonly List<Exception> ErrorList = new List<Exception>();

        public static Application Application { get; private set; }
        public static Activity CurrentActivity => ActivityStack.Resumed;
        public static IReadOnlyList<Type> BackStack => Call(() => ActivityStack.Stack.Select(r => r.Intent.Component).ToList());
        /// <summary>The dialogs shown over the current activity, the top one last.</summary>
        public static IReadOnlyList<Dialog> Dialogs => Call(() => DialogList.Where(d => d.Context == CurrentActivity).ToList());
        public static bool Online { get; private set; } = true;
        public static bool Scanning => MobileBarcodeScanner.IsOpen;

        /// <summary>Exceptions thrown on the UI thread (Android would have crashed).</summary>
        public static IReadOnlyList<Exception> Errors { get { lock (ErrorList) return ErrorList.ToList(); } }

        internal static void Report(Exception e)
        {
            lock (ErrorList) ErrorList.Add(e);
            Console.Error.WriteLine("FATAL EXCEPTION: main " + e);
        }

        /// <summary>As Android starts a process: the Application through its (IntPtr, JniHandleOwnership) constructor, OnCreate, then the launcher activity.</summary>
        public static void Start<TApplication, TLauncherActivity>() where TApplication : Application where TLauncherActivity : Activity
        {
            ResourceType = ResourceType ?? typeof(TApplication).Assembly.GetType(typeof(TApplication).Namespace + ".Resource");
            UiThread.Ensure();
            UiThread.Send(() =>
            {
                var app = (Application)Activator.CreateInstance(typeof(TApplication), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
                app.Attach(new ContextImpl(new Resources(new Configuration())));
                Application = app;
                app.OnCreate();
                ActivityStack.Launch(new Intent(app, typeof(TLauncherActivity)).AddFlags(ActivityFlags.NewTask));
            });
        }

        /// <summary>The process dies: the UI thread stops and all in-memory state goes; the data folder stays.</summary>
        public static void Kill()
        {
            UiThread.Kill();
            Application = null;
            ActivityStack.Reset();
            DialogList.Clear();
            lock (ErrorList) ErrorList.Clear();
            lock (BluetoothLeScanner.Scans) BluetoothLeScanner.Scans.Clear();
            lock (GoogleMap.Live) GoogleMap.Live.Clear();
            MobileBarcodeScanner.Close(null);
            SharedPreferencesImpl.Reset();
            ResourceTable.Reset();
            Content.PM.AppManifest.Reset();
            ContextImpl.Reset();
            LocalBroadcastManager.Reset();
        }

        /// <summary>Runs on the UI thread and returns its result.</summary>
        public static T Call<T>(Func<T> func)
        {
            var result = default(T);
            UiThread.Send(() => result = func());
            return result;
        }

        public static bool WaitIdle(int quietMs = 200, int timeoutMs = 15000) => UiThread.WaitIdle(quietMs, timeoutMs);

        // ---- the screen ----

        /// <summary>The current activity's shown views, depth first: the action bar's custom view, then the content.</summary>
        public static IReadOnlyList<(int Depth, View View)> VisibleViews() => Call(() =>
        {
            var result = new List<(int, View)>();
            var activity = CurrentActivity;
            if (activity == null) return result;
            if (activity.ActionBar.IsShowing && activity.ActionBar.ShowCustom) Walk(activity.ActionBar.Bar, 0, result);
            Walk(activity.Content, 0, result);
            return result;
        });

        private static void Walk(View view, int depth, List<(int, View)> result)
        {
            if (view.Visibility != ViewStates.Visible) return;
            result.Add((depth, view));
            if (view is ViewPager pager)
            {
                if (pager.CurrentPage is View page) Walk(page, depth + 1, result);
            }
            else if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++) Walk(group.GetChildAt(i), depth + 1, result);
        }

        public static string IdName(int id) => ResourceTable.Name(id);
        public static int IdOf(string name) => ResourceTable.Id("id", name);

        /// <summary>The first shown view with the id of that name, else the first whose text it is.</summary>
        public static View FindView(string idOrText)
        {
            var id = IdOf(idOrText);
            var views = VisibleViews().Select(v => v.View).ToList();
            return views.FirstOrDefault(v => id != 0 && v.Id == id) ?? views.FirstOrDefault(v => string.Equals(TextOf(v), idOrText, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>What a view shows: its text, image source, page text, video or progress; null for plain views.</summary>
        public static string TextOf(View view)
        {
            switch (view)
            {
                case TextView t: return t.Text;
                case ImageView i: return i.Source;
                case WebView w: return w.Html == null ? null : Text.Html.FromHtml(Regex.Replace(w.Html, @"(?is)<(head|style|script)\b.*?</\1>", ""), Text.FromHtmlOptions.ModeLegacy).ToString().Trim();
                case VideoView v: return v.Source == null ? null : (v.Playing ? "playing " : "") + v.Source;
                case ProgressBar p: return p is SeekBar || p.Progress > 0 ? $"{p.Progress}/{p.Max}" : null;
                default: return null;
            }
        }

        /// <summary>Title | message [progress], then the buttons as "which: text".</summary>
        public static string Describe(Dialog dialog) => Call(() =>
            dialog.Describe() + string.Concat(dialog.Buttons.Select(b => $" [{Which(b.Type)}: {b.Text}]")) + (dialog.ContentView == null ? "" : " (" + dialog.ContentView.GetType().Name + ")"));

        private static string Which(DialogButtonType type) => type == DialogButtonType.Positive ? "ok" : type == DialogButtonType.Negative ? "cancel" : "neutral";

        /// <summary>The titles of the current activity's options menu.</summary>
        public static IReadOnlyList<string> MenuItems => Call(() => CurrentActivity?.OptionsMenu?.Items.Select(i => i.Title).ToList() ?? new List<string>());

        /// <summary>The markers of the maps in the current activity, in the order added.</summary>
        public static IReadOnlyList<Marker> Markers => Call(() =>
        {
            lock (GoogleMap.Live) return GoogleMap.Live.Where(m => m.Owner == CurrentActivity).SelectMany(m => m.Markers).ToList();
        });

        /// <summary>A marker's icon: its drawable and the text drawn on it.</summary>
        public static string PinOf(Marker marker) => marker.Pin;

        // ---- input ----

        /// <summary>A finger tap on a shown view: the view, or else its nearest clickable parent, takes it if enabled.</summary>
        public static bool Tap(View view) => Call(() =>
        {
            if (!view.IsShown || Dialogs.Count > 0) return false;
            while (view != null && !view.Clickable) view = view.Parent as View;
            return view != null && view.Enabled && view.PerformClick();
        });

        public static bool Back() => Call(() =>
        {
            if (MobileBarcodeScanner.Close(null)) return true;
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.IsCancelable) dialog.Dismiss();
                return dialog.IsCancelable;
            }
            CurrentActivity?.OnBackPressed();
            return CurrentActivity != null;
        });

        /// <summary>Row n of the first shown list: a recycler view's row is tapped, an expandable list's group opens or closes.</summary>
        public static bool ClickItem(int n) => Call(() =>
        {
            if (Dialogs.Count > 0) return false;
            switch (VisibleViews().Select(v => v.View).FirstOrDefault(v => v is RecyclerView || v is ExpandableListView))
            {
                case RecyclerView list: return list.GetChildAt(n) is View row && Tap(row);
                case ExpandableListView groups:
                    if (n < 0 || !groups.Rows.Any(r => r.Group == n)) return false;
                    return groups.IsGroupExpanded(n) ? groups.CollapseGroup(n) : groups.ExpandGroup(n);
                default: return false;
            }
        });

        /// <summary>Child c of group g in the shown expandable list, the group opened first.</summary>
        public static bool ClickChild(int group, int child) => Call(() =>
        {
            if (Dialogs.Count > 0 || !(VisibleViews().Select(v => v.View).FirstOrDefault(v => v is ExpandableListView) is ExpandableListView list)) return false;
            if (!list.IsGroupExpanded(group)) list.ExpandGroup(group);
            var row = list.Rows.FirstOrDefault(r => r.Group == group && r.Child == child).Row;
            return row != null && Tap(row);
        });

        /// <summary>Swipes the first shown pager to page n.</summary>
        public static bool Page(int n) => Call(() =>
        {
            if (Dialogs.Count > 0 || !(VisibleViews().Select(v => v.View).FirstOrDefault(v => v is ViewPager) is ViewPager pager) || pager.Adapter == null || n < 0 || n >= pager.Adapter.Count) return false;
            pager.CurrentItem = n;
            return true;
        });

        /// <summary>Drags a seek bar to progress, as the user.</summary>
        public static bool Seek(SeekBar bar, int progress) => Call(() =>
        {
            if (!bar.IsShown || !bar.Enabled || Dialogs.Count > 0) return false;
            bar.SetProgress(progress, true);
            return true;
        });

        /// <summary>Presses a button of the top dialog: "ok", "cancel", "neutral" or its text. The dialog closes after its handler.</summary>
        public static bool PressDialogButton(string button) => Call(() =>
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog == null) return false;
            var buttons = dialog.Buttons.ToList();
            var match = buttons.Where(b => Which(b.Type) == button.ToLowerInvariant()).Concat(buttons.Where(b => string.Equals(b.Text, button, StringComparison.OrdinalIgnoreCase))).ToList();
            if (match.Count == 0) return false;
            match[0].Handler?.Invoke(dialog, new DialogClickEventArgs((int)match[0].Type));
            dialog.Dismiss();
            return true;
        });

        /// <summary>Changes a preference on the shown preference screen as the user would: its listeners first, then the stored value.</summary>
        public static bool SetPreference(string key, string value) => Call(() =>
        {
            var preference = CurrentActivity?.FragmentManager.Store.Added.OfType<PreferenceFragment>().Select(f => f.FindPreference(key)).FirstOrDefault(p => p != null);
            preference?.Change(value);
            return preference != null;
        });

        /// <summary>Picks an item of the current activity's options menu by its title.</summary>
        public static bool SelectMenuItem(string title) => Call(() =>
        {
            if (Dialogs.Count > 0) return false;
            var item = CurrentActivity?.OptionsMenu?.Items.FirstOrDefault(i => string.Equals(i.Title, title, StringComparison.OrdinalIgnoreCase));
            return item != null && (CurrentActivity.OnOptionsItemSelected(item) || item.ActionProvider is ShareActionProvider share && share.Share());
        });

        /// <summary>An iBeacon advertisement reaches every running BLE scan; returns how many scans got it.</summary>
        public static int FeedBle(Guid uuid, int major, int minor)
        {
            var record = new byte[] { 0x02, 0x01, 0x06, 0x1A, 0xFF, 0x4C, 0x00, 0x02, 0x15 }
                .Concat(Enumerable.Range(0, 16).Select(i => Convert.ToByte(uuid.ToString("N").Substring(i * 2, 2), 16)))
                .Concat(new[] { (byte)(major >> 8), (byte)major, (byte)(minor >> 8), (byte)minor, (byte)0xC5 }).ToArray();
            List<ScanCallback> scans;
            lock (BluetoothLeScanner.Scans) scans = BluetoothLeScanner.Scans.ToList();
            scans.ForEach(s => UiThread.Post(() => s.OnScanResult(ScanCallbackType.AllMatches, new ScanResult(record))));
            return scans.Count;
        }

        /// <summary>The open QR scanner sees text; false when no scanner is open.</summary>
        public static bool FeedQr(string text) => MobileBarcodeScanner.Close(text);

        /// <summary>Taps the info window of marker n of the current activity's maps.</summary>
        public static bool TapMarker(int n) => Call(() =>
        {
            GoogleMap map;
            lock (GoogleMap.Live) map = GoogleMap.Live.Where(m => m.Owner == CurrentActivity).SelectMany(m => m.Markers.Select(_ => m)).ElementAtOrDefault(n);
            if (map == null) return false;
            map.ClickInfoWindow(Markers[n]);
            return true;
        });

        public static void SetOnline(bool online) => Online = online;
    }
}
