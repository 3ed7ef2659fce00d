// Stand-in for Android.Content and Android.Content.PM (Mono.Android): contexts, intents, receivers, shared preferences kept as files in the device's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string ConnectivityService = "connectivity";
        public const string BluetoothService = "bluetooth";

        public abstract Resources Resources { get; }
        public abstract AssetManager Assets { get; }
        public abstract PackageManager PackageManager { get; }
        public abstract string PackageName { get; }
        public abstract Context ApplicationContext { get; }
        public abstract Resources.Theme Theme { get; }
        public abstract Java.IO.File FilesDir { get; }
        public abstract Java.IO.File CacheDir { get; }
        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);
        public abstract Java.Lang.Object GetSystemService(string name);
        public abstract void StartActivity(Intent intent);
        public abstract Context CreateConfigurationContext(Configuration overrideConfiguration);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params object[] formatArgs) => Resources.GetString(resId, formatArgs);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper(Context @base) { BaseContext = @base; }

        public Context BaseContext { get; private set; }

        protected virtual void AttachBaseContext(Context @base) => BaseContext = @base;
        internal void Attach(Context @base) => AttachBaseContext(@base);

        public override Resources Resources => BaseContext.Resources;
        public override AssetManager Assets => BaseContext.Assets;
        public override PackageManager PackageManager => BaseContext.PackageManager;
        public override string PackageName => BaseContext.PackageName;
        public override Context ApplicationContext => BaseContext.ApplicationContext;
        public override Resources.Theme Theme => BaseContext.Theme;
        public override Java.IO.File FilesDir => BaseContext.FilesDir;
        public override Java.IO.File CacheDir => BaseContext.CacheDir;
        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => BaseContext.GetSharedPreferences(name, mode);
        public override Java.Lang.Object GetSystemService(string name) => BaseContext.GetSystemService(name);
        public override void StartActivity(Intent intent) => BaseContext.StartActivity(intent);
        public override Context CreateConfigurationContext(Configuration overrideConfiguration) => BaseContext.CreateConfigurationContext(overrideConfiguration);
    }

    /// <summary>The platform context behind the application and each activity.</summary>
    internal sealed class ContextImpl : Context
    {
        private static ConnectivityManager s_connectivity;
        private static BluetoothManager s_bluetooth;

        private readonly Resources _resources;

        public ContextImpl(Resources resources) { _resources = resources; }

        internal static void Reset() { s_connectivity = null; s_bluetooth = null; }

        public override Resources Resources => _resources;
        public override AssetManager Assets { get; } = new AssetManager();
        public override PackageManager PackageManager { get; } = new PackageManager();
        public override string PackageName => AppManifest.Package;
        public override Context ApplicationContext => AndroidHost.Application;
        public override Resources.Theme Theme => new Resources.Theme();
        public override Java.IO.File FilesDir => Dir("files");
        public override Java.IO.File CacheDir => Dir("cache");

        private static Java.IO.File Dir(string name)
        {
            var path = Path.Combine(AndroidHost.DataDir, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferencesImpl.Get(name);

        public override Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService: return new LayoutInflater(this);
                case ConnectivityService: return s_connectivity ?? (s_connectivity = new ConnectivityManager());
                case BluetoothService: return s_bluetooth ?? (s_bluetooth = new BluetoothManager());
                default: return null;
            }
        }

        public override void StartActivity(Intent intent) => ActivityStack.Launch(intent);

        public override Context CreateConfigurationContext(Configuration overrideConfiguration)
            => new ContextImpl(new Resources(new Configuration(overrideConfiguration)));
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NoAnimation = 0x10000,
        NewTask = 0x10000000,
        NoHistory = 0x40000000,
    }

    public enum FileCreationMode { Private = 0 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraText = "android.intent.extra.TEXT";

        private readonly Bundle _extras = new Bundle();

        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = type; }

        internal Type Component { get; }
        public string Action { get; private set; }
        internal ActivityFlags Flags { get; private set; }
        internal string Type { get; private set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            _extras.Put(name, value);
            return this;
        }

        public string GetStringExtra(string name) => _extras.Get(name) as string;
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras.Get(name) is bool b ? b : defaultValue;
        public Java.Lang.Object GetParcelableExtra(string name) => _extras.Get(name) as Java.Lang.Object;

        public override string ToString() => $"Intent {{ act={Action} cmp={Component?.Name} {_extras} }}";
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action) { Action = action; }
        internal string Action { get; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    public enum DialogButtonType { Neutral = -3, Negative = -2, Positive = -1 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        bool Commit();
        void Apply();
    }

    /// <summary>A preferences file as Android keeps it: data/shared_prefs/NAME.xml with typed entries.</summary>
    internal sealed class SharedPreferencesImpl : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferencesImpl> Open = new Dictionary<string, SharedPreferencesImpl>();
        private readonly Dictionary<string, object> _map = new Dictionary<string, object>();
        private readonly string _path;

        private SharedPreferencesImpl(string path)
        {
            _path = path;
            if (!File.Exists(path)) return;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                if (e.Name.LocalName == "string") _map[key] = e.Value;
                else if (e.Name.LocalName == "boolean") _map[key] = (string)e.Attribute("value") == "true";
            }
        }

        public static SharedPreferencesImpl Get(string name)
        {
            lock (Open)
            {
                var path = Path.Combine(AndroidHost.DataDir, "shared_prefs", name + ".xml");
                if (!Open.TryGetValue(path, out var prefs)) Open[path] = prefs = new SharedPreferencesImpl(path);
                return prefs;
            }
        }

        internal static void Reset() { lock (Open) Open.Clear(); }

        private T Read<T>(string key, T defValue) { lock (_map) return _map.TryGetValue(key, out var v) && v is T t ? t : defValue; }

        public bool Contains(string key) { lock (_map) return _map.ContainsKey(key); }
        public string GetString(string key, string defValue) => Read(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        private void Save()
        {
            XElement root;
            lock (_map)
            {
                root = new XElement("map", _map.Select(p => p.Value is string s
                    ? new XElement("string", new XAttribute("name", p.Key), s)
                    : new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", (bool)p.Value ? "true" : "false"))));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            lock (this) File.WriteAllText(_path, "<?xml version='1.0' encoding='utf-8' standalone='yes' ?>\n" + root);
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferencesImpl _owner;
            private readonly List<Action<Dictionary<string, object>>> _edits = new List<Action<Dictionary<string, object>>>();

            public Editor(SharedPreferencesImpl owner) { _owner = owner; }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                _edits.Add(m => { if (value == null) m.Remove(key); else m[key] = value; });
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public bool Commit()
            {
                lock (_owner._map) _edits.ForEach(e => e(_owner._map));
                _edits.Clear();
                _owner.Save();
                return true;
            }

            public void Apply() => Commit();
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo { VersionName = AppManifest.VersionName };
    }

    /// <summary>Package name and version read from the app's AndroidManifest.xml.</summary>
    internal static class AppManifest
    {
        private static XElement s_root;

        private static string Read(string name, string fallback)
        {
            if (s_root == null && File.Exists(AndroidHost.ManifestPath)) s_root = XDocument.Load(AndroidHost.ManifestPath).Root;
            var a = s_root?.Attributes().FirstOrDefault(x => x.Name.LocalName == name);
            return a?.Value ?? fallback;
        }

        public static string Package => Read("package", "app");
        public static string VersionName => Read("versionName", "1.0");
        internal static void Reset() => s_root = null;
    }
}
