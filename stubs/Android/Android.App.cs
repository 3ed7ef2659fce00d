// Stand-in for Android.App (Mono.Android): application, activities with Android's lifecycle order and back stack, action bar, fragments and dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : ContextWrapper
    {
        public Application() : base(null) { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(null) { }

        public static Context Context => AndroidHost.Application;

        public virtual void OnCreate() { }
    }

    public class Activity : ContextWrapper
    {
        internal const int ContentId = 0x01020002;

        internal int State;
        internal FrameLayout Content;
        internal Views.Menu OptionsMenu;
        internal readonly List<FragmentStore> Stores = new List<FragmentStore>();

        public Activity() : base(null)
        {
            FragmentManager = new FragmentManager(new FragmentStore(this));
            Stores.Add(FragmentManager.Store);
        }

        public Intent Intent { get; private set; }
        public Application Application { get; private set; }
        public ActionBar ActionBar { get; private set; }
        public Window Window { get; } = new Window();
        public FragmentManager FragmentManager { get; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public string Title { get; set; }

        internal void Attach(Application application, Intent intent)
        {
            Application = application;
            Intent = intent;
            ActionBar = new ActionBar(this);
            Content = new FrameLayout(this) { Id = ContentId };
            Attach(new ContextImpl(new Resources(new Configuration())));
        }

        public override Java.Lang.Object GetSystemService(string name) => name == LayoutInflaterService ? LayoutInflater : base.GetSystemService(name);
        public override void StartActivity(Intent intent) => ActivityStack.Launch(intent);

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        /// <summary>Searches the content, then the action bar's custom view.</summary>
        public View FindViewById(int id) => Content.FindViewById(id) ?? ActionBar.Bar.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void RunOnUiThread(Action action) => UiThread.Run(action);

        public void Finish() => ActivityStack.Finish(this);

        public void Recreate() => ActivityStack.Recreate(this);
        /// <summary>
        /// Both animation ids are ignored and nothing is animated in this stub; on Android this
        /// sets the enter and exit transitions for the next activity change.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public void InvalidateOptionsMenu() => UiThread.Post(() => { if (State == 3) CreateOptionsMenu(); });

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        private void Dispatch(int state) => Stores.ToList().ForEach(s => s.Dispatch(state));

        private void CreateOptionsMenu()
        {
            OptionsMenu = new Views.Menu(this);
            OnCreateOptionsMenu(OptionsMenu);
        }

        internal void PerformCreate(Bundle saved)
        {
            State = 1;
            Stores.ForEach(s => s.State = 1);
            OnCreate(saved);
            Dispatch(2);
        }

        internal void PerformStart()
        {
            if (State != 1) return;
            State = 2;
            OnStart();
            Dispatch(3);
        }

        internal void PerformResume()
        {
            if (State != 2) return;
            State = 3;
            OnResume();
            Dispatch(4);
            if (OptionsMenu == null) CreateOptionsMenu();
        }

        internal void PerformPause()
        {
            if (State != 3) return;
            State = 2;
            Dispatch(3);
            OnPause();
        }

        internal void PerformStop()
        {
            if (State != 2) return;
            State = 1;
            Dispatch(2);
            OnStop();
        }

        internal void PerformSave(Bundle outState) => OnSaveInstanceState(outState);

        internal void PerformDestroy()
        {
            ActivityStack.Safe(PerformPause);
            ActivityStack.Safe(PerformStop);
            if (State == 4) return;
            State = 4;
            Dispatch(0);
            OnDestroy();
            AndroidHost.DialogList.Where(d => d.Context == this).ToList().ForEach(d => d.Drop());
        }
    }

    internal sealed class ActivityRecord
    {
        public Intent Intent;
        public Activity Instance;
        public Bundle Saved;

        public bool NoHistory => (Intent.Flags & ActivityFlags.NoHistory) != 0 || (Intent.Component.GetCustomAttribute<ActivityAttribute>()?.NoHistory ?? false);
    }

    /// <summary>
    /// The task's back stack. Launches and finishes are gathered and settled on the UI thread in
    /// Android's order: old top paused, new top created/started/resumed, old top stopped, finished
    /// ones destroyed. Activities below the top are created only when they come back to the top.
    /// </summary>
    internal static class ActivityStack
    {
        private static readonly object Gate = new object();
        internal static readonly List<ActivityRecord> Stack = new List<ActivityRecord>();
        private static readonly List<Intent> Launches = new List<Intent>();
        private static readonly List<Activity> Finishes = new List<Activity>();
        private static bool s_scheduled;
        internal static Activity Resumed;

        internal static void Reset()
        {
            lock (Gate) { Stack.Clear(); Launches.Clear(); Finishes.Clear(); s_scheduled = false; Resumed = null; }
        }

        public static void Launch(Intent intent)
        {
            if (intent.Component == null)
            {
                // With no component the launch is only logged and dropped here; Android's
                // StartActivity throws ActivityNotFoundException when no activity matches the
                // intent.
                Util.Log.Warn("ActivityManager", "No activity found to handle " + intent);
                return;
            }
            lock (Gate) { Launches.Add(intent); Schedule(); }
        }

        public static void Finish(Activity activity)
        {
            lock (Gate) { Finishes.Add(activity); Schedule(); }
        }

        public static void Recreate(Activity activity) => UiThread.Post(() =>
        {
            var record = Stack.FirstOrDefault(r => r.Instance == activity);
            if (record == null) return;
            var wasResumed = Resumed == activity;
            var saved = new Bundle();
            Safe(activity.PerformPause);
            Safe(() => activity.PerformSave(saved));
            Safe(activity.PerformDestroy);
            record.Instance = null;
            record.Saved = saved;
            if (wasResumed)
            {
                Resumed = null;
                Resume(record);
            }
        });

        private static void Schedule()
        {
            if (s_scheduled) return;
            s_scheduled = true;
            UiThread.Post(Settle);
        }

        /// <summary>
        /// Exceptions from lifecycle callbacks and fragment operations are reported and the caller
        /// carries on in this stub, whereas on Android an uncaught exception on the main thread
        /// ends the app process.
        /// </summary>
        internal static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { AndroidHost.Report(e); }
        }

        private static void Settle()
        {
            List<Intent> launches;
            List<Activity> finishes;
            lock (Gate)
            {
                s_scheduled = false;
                launches = Launches.ToList();
                finishes = Finishes.ToList();
                Launches.Clear();
                Finishes.Clear();
            }
            var doomed = new List<Activity>();
            foreach (var record in finishes.Select(a => Stack.FirstOrDefault(r => r.Instance == a)).Where(r => r != null))
            {
                Stack.Remove(record);
                doomed.Add(record.Instance);
            }
            foreach (var intent in launches)
            {
                if ((intent.Flags & ActivityFlags.ClearTask) != 0)
                {
                    doomed.AddRange(Stack.Select(r => r.Instance).Where(a => a != null));
                    Stack.Clear();
                }
                else if (Stack.Count > 0 && Stack[Stack.Count - 1].NoHistory)
                {
                    if (Stack[Stack.Count - 1].Instance != null) doomed.Add(Stack[Stack.Count - 1].Instance);
                    Stack.RemoveAt(Stack.Count - 1);
                }
                Stack.Add(new ActivityRecord { Intent = intent });
            }
            var previous = Resumed;
            var top = Stack.LastOrDefault();
            if (previous != null && previous != top?.Instance)
            {
                Safe(previous.PerformPause);
                Resumed = null;
            }
            if (top != null && Resumed == null) Resume(top);
            if (previous != null && previous != Resumed && !doomed.Contains(previous)) Safe(previous.PerformStop);
            doomed.ForEach(a => Safe(a.PerformDestroy));
        }

        private static void Resume(ActivityRecord record)
        {
            if (record.Instance == null)
            {
                try
                {
                    record.Instance = (Activity)Activator.CreateInstance(record.Intent.Component, true);
                }
                catch (Exception e)
                {
                    // A constructor that throws is reported, its record is dropped and the
                    // activity below is resumed instead; on Android a failure to instantiate an
                    // activity crashes the app with a RuntimeException.
                    AndroidHost.Report(e is TargetInvocationException t ? t.InnerException : e);
                    Stack.Remove(record);
                    var below = Stack.LastOrDefault();
                    if (below != null) Resume(below);
                    return;
                }
                record.Instance.Attach(AndroidHost.Application, record.Intent);
                Safe(() => record.Instance.PerformCreate(record.Saved));
                record.Saved = null;
            }
            Resumed = record.Instance;
            Safe(record.Instance.PerformStart);
            Safe(record.Instance.PerformResume);
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal readonly FrameLayout Bar;
        internal bool ShowCustom;

        internal ActionBar(Context context) { Bar = new FrameLayout(context); }

        public View CustomView { get; private set; }
        public bool IsShowing { get; private set; } = true;

        /// <summary>
        /// Both display options are ignored in this stub, so the home icon and title never change;
        /// on Android these flags show or hide the action bar's home and title.
        /// </summary>
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetDisplayShowCustomEnabled(bool showCustom) => ShowCustom = showCustom;
        public void Hide() => IsShowing = false;

        public void SetCustomView(View view, LayoutParams layoutParams)
        {
            Bar.RemoveAllViews();
            CustomView = view;
            Bar.AddView(view, layoutParams);
        }

        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    /// <summary>What both fragment classes (Android.App and the support library's) share with the manager.</summary>
    internal interface IFragment
    {
        FragmentRecord Record { get; }
        void OnCreate(Bundle savedInstanceState);
        View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState);
        void OnActivityCreated(Bundle savedInstanceState);
        void OnResume();
        void OnPause();
        void OnStop();
        void OnDestroyView();
        void OnDestroy();
        void OnDetach();
    }

    internal sealed class FragmentRecord
    {
        public FragmentStore Store;
        public Activity Host;
        public int ContainerId;
        public ViewGroup Container;
        public string Tag;
        public int State;
        public View View;
        public bool Pending;
        public bool Inflated;
    }

    /// <summary>
    /// The fragments of one manager. States: 0 detached, 1 created, 2 view and activity created,
    /// 3 started, 4 resumed; each fragment follows its activity's state.
    /// </summary>
    internal sealed class FragmentStore
    {
        private readonly Activity _host;
        private readonly List<IFragment> _added = new List<IFragment>();
        private readonly List<Action> _pending = new List<Action>();
        internal int State;

        public FragmentStore(Activity host) { _host = host; }

        public void Enqueue(Action op)
        {
            lock (_pending) _pending.Add(op);
            UiThread.Post(ExecutePending);
        }

        public void ExecutePending()
        {
            List<Action> ops;
            lock (_pending)
            {
                ops = _pending.ToList();
                _pending.Clear();
            }
            ops.ForEach(ActivityStack.Safe);
        }

        public void Add(IFragment fragment, int containerId, string tag, ViewGroup container)
        {
            var r = fragment.Record;
            r.Pending = false;
            if (r.Store != null) throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
            if (_host.State == 4) return;
            r.Store = this;
            r.Host = _host;
            r.ContainerId = containerId;
            r.Tag = tag;
            r.Container = container;
            _added.Add(fragment);
            Move(fragment, State);
        }

        public void AddInflated(IFragment fragment, int id, ViewGroup parent)
        {
            fragment.Record.Inflated = true;
            Add(fragment, id, null, parent);
            Move(fragment, Math.Max(State, 2));
        }

        public void Remove(IFragment fragment)
        {
            if (!_added.Remove(fragment)) return;
            Move(fragment, 0);
            fragment.Record.Store = null;
        }

        public void Replace(int containerId, IFragment fragment)
        {
            _added.Where(f => f.Record.ContainerId == containerId).ToList().ForEach(Remove);
            Add(fragment, containerId, null, null);
        }

        public void Dispatch(int state)
        {
            if (state > 0) ExecutePending();
            State = state;
            _added.ToList().ForEach(f => Move(f, state));
        }

        public IFragment ById(int id) => _added.LastOrDefault(f => f.Record.ContainerId == id);
        public IFragment ByTag(string tag) => _added.LastOrDefault(f => f.Record.Tag == tag);
        public IEnumerable<IFragment> Added => _added;

        private static void Move(IFragment f, int to)
        {
            var r = f.Record;
            while (r.State < to)
            {
                switch (++r.State)
                {
                    case 1:
                        // Fragment callbacks here always receive a null savedInstanceState, even
                        // after Recreate, while Android hands a recreated fragment the Bundle
                        // saved for it.
                        f.OnCreate(null);
                        break;
                    case 2:
                        CreateView(f, r);
                        f.OnActivityCreated(null);
                        break;
                    case 3:
                        (f as DialogFragment)?.Dialog?.Show();
                        break;
                    case 4:
                        f.OnResume();
                        break;
                }
            }
            while (r.State > to)
            {
                switch (r.State--)
                {
                    case 4: f.OnPause(); break;
                    case 3: f.OnStop(); break;
                    case 2:
                        f.OnDestroyView();
                        (r.View?.Parent as ViewGroup)?.RemoveView(r.View);
                        r.View = null;
                        (f as DialogFragment)?.DropDialog();
                        break;
                    case 1:
                        f.OnDestroy();
                        f.OnDetach();
                        break;
                }
            }
        }

        private static void CreateView(IFragment f, FragmentRecord r)
        {
            var dialogFragment = f as DialogFragment;
            dialogFragment?.CreateDialog();
            var container = r.Container ?? (dialogFragment == null && r.ContainerId > 0 ? r.Host.FindViewById(r.ContainerId) as ViewGroup : null);
            var view = f.OnCreateView(r.Host.LayoutInflater, container, null);
            r.View = view;
            if (view == null) return;
            if (dialogFragment != null) dialogFragment.Dialog.SetContentView(view);
            else if (container != null)
            {
                if (r.Inflated) view.Id = r.ContainerId;
                container.AddView(view);
            }
        }
    }

    public class Fragment : Java.Lang.Object, IFragment
    {
        private readonly FragmentRecord _record = new FragmentRecord();
        FragmentRecord IFragment.Record => _record;

        public Activity Activity => _record.Host;
        public bool IsVisible => _record.Store != null && (this is DialogFragment d ? d.Dialog?.IsShowing == true : _record.View != null);
        public string GetString(int resId) => Activity.Resources.GetString(resId);

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        /// <summary>
        /// OnStop, OnDestroyView, OnDestroy and OnDetach are empty explicit interface members here,
        /// so a subclass cannot override them, unlike Android's Fragment, where they are public
        /// virtual callbacks.
        /// </summary>
        void IFragment.OnStop() { }
        void IFragment.OnDestroyView() { }
        void IFragment.OnDestroy() { }
        void IFragment.OnDetach() { }
    }

    public class DialogFragment : Fragment
    {
        private bool _cancelable = true;
        private bool _closing;

        public Dialog Dialog { get; private set; }

        public bool Cancelable
        {
            get => _cancelable;
            set { _cancelable = value; Dialog?.SetCancelable(value); }
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public void Show(FragmentManager manager, string tag)
        {
            var r = ((IFragment)this).Record;
            if (r.Store != null || r.Pending) throw new Java.Lang.IllegalStateException("Fragment already added: " + this);
            r.Pending = true;
            manager.Store.Enqueue(() => manager.Store.Add(this, 0, tag, null));
        }

        public void DismissAllowingStateLoss() => UiThread.Run(Close);

        internal void OnDismiss()
        {
            if (!_closing) Close();
        }

        private void Close()
        {
            if (_closing) return;
            _closing = true;
            Dialog?.Dismiss();
            ((IFragment)this).Record.Store?.Remove(this);
            _closing = false;
        }

        internal void CreateDialog()
        {
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(_cancelable);
            Dialog.Owner = this;
        }

        internal void DropDialog()
        {
            _closing = true;
            Dialog?.Dismiss();
            _closing = false;
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentStore Store;

        internal FragmentManager(FragmentStore store) { Store = store; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(Store);
        public Fragment FindFragmentByTag(string tag) => Store.ByTag(tag) as Fragment;
        public T FindFragmentById<T>(int id) where T : Fragment => (T)Store.ById(id);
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
            // Always returns 0 in this stub; Android returns the back stack entry id, or a
            // negative number when the transaction was not added to the back stack.
            return 0;
        }
    }

    public enum ProgressDialogStyle { Horizontal = 1 }

    public class Dialog : Java.Lang.Object
    {
        internal string TitleText;
        internal bool IsCancelable = true;
        internal View ContentView;
        internal DialogFragment Owner;
        internal Action Dismissed;

        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        internal bool IsShowing { get; private set; }

        public void SetTitle(string title) => TitleText = title;
        public void SetCancelable(bool flag) => IsCancelable = flag;
        internal void SetContentView(View view) => ContentView = view;

        public void Show() => UiThread.Run(() =>
        {
            if (IsShowing) return;
            IsShowing = true;
            AndroidHost.DialogList.Add(this);
        });

        public void Dismiss() => UiThread.Run(() =>
        {
            if (!IsShowing) return;
            Drop();
            Owner?.OnDismiss();
            Dismissed?.Invoke();
        });

        /// <summary>Gone with its activity: no callbacks.</summary>
        internal void Drop()
        {
            IsShowing = false;
            AndroidHost.DialogList.Remove(this);
        }

        internal virtual string Describe() => TitleText;
        internal virtual IEnumerable<(DialogButtonType Type, string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons => Enumerable.Empty<(DialogButtonType, string, EventHandler<DialogClickEventArgs>)>();
    }

    public class AlertDialog : Dialog
    {
        internal string MessageText;
        internal readonly SortedDictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> ButtonMap =
            new SortedDictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => MessageText = message;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => ButtonMap[DialogButtonType.Positive] = (text, handler);

        internal override string Describe() => TitleText + " | " + MessageText;
        internal override IEnumerable<(DialogButtonType Type, string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons
            => ButtonMap.Reverse().Select(p => (p.Key, p.Value.Text, p.Value.Handler));

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _dialog;

            public Builder(Context context) { _dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { _dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { _dialog.SetMessage(message); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);
            /// <summary>
            /// Hands back the same dialog on every call, so later builder calls change a dialog
            /// already created; Android's Create builds a new AlertDialog each time.
            /// </summary>
            public AlertDialog Create() => _dialog;

            private Builder Button(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.ButtonMap[type] = (text, handler);
                return this;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public int Max { get; set; } = 100;
        public int Progress { get; set; }
        /// <summary>
        /// The style is ignored in this stub; on Android it chooses between the default spinner and
        /// the horizontal bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }

        internal override string Describe() => base.Describe() + $" [{Progress}/{Max}]";
    }
}
