// Stand-in for Android.Preferences (Mono.Android): preference screens read from the app's Resources/xml, values kept in the default shared preferences.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        private const string DefaultsSet = "_has_set_default_values";

        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);

        /// <summary>Writes each android:defaultValue of res/xml/NAME.xml whose key is unset; once only unless readAgain.</summary>
        public static void SetDefaultValues(Context context, int resId, bool readAgain)
        {
            var done = context.GetSharedPreferences(DefaultsSet, FileCreationMode.Private);
            if (!readAgain && done.GetBoolean(DefaultsSet, false)) return;
            var prefs = GetDefaultSharedPreferences(context);
            var editor = prefs.Edit();
            foreach (var p in Preference.Read(context, resId).Where(p => p.DefaultValue != null && !prefs.Contains(p.Key)))
            {
                if (p is CheckBoxPreference) editor.PutBoolean(p.Key, bool.Parse(p.DefaultValue));
                else editor.PutString(p.Key, p.DefaultValue);
            }
            editor.Commit();
            done.Edit().PutBoolean(DefaultsSet, true).Commit();
        }
    }

    /// <summary>Shows one text row per preference: its title, value and summary.</summary>
    public abstract class PreferenceFragment : Fragment
    {
        internal readonly List<Preference> Preferences = new List<Preference>();

        public void AddPreferencesFromResource(int preferencesResId) => Preferences.AddRange(Preference.Read(Activity, preferencesResId));

        public Preference FindPreference(string key) => Preferences.FirstOrDefault(p => p.Key == key);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var list = new LinearLayout(Activity);
            foreach (var p in Preferences)
            {
                list.AddView(p.Row = new TextView(Activity));
                p.Refresh();
            }
            return list;
        }
    }

    public class Preference : Java.Lang.Object
    {
        private string _summary;

        internal Preference(Context context, XmlAttrs attrs)
        {
            Prefs = PreferenceManager.GetDefaultSharedPreferences(context);
            Key = attrs.Get("key");
            Title = attrs.Resolved("title");
            _summary = attrs.Resolved("summary");
            DefaultValue = attrs.Get("defaultValue");
        }

        internal readonly ISharedPreferences Prefs;
        internal readonly string DefaultValue;
        internal TextView Row;

        public string Key { get; }
        public string Title { get; }

        public string Summary
        {
            get => _summary;
            set { _summary = value; Refresh(); }
        }

        public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;

        internal virtual string ValueText => Prefs.GetString(Key, DefaultValue);
        internal virtual Java.Lang.Object Parse(string value) => value;
        internal virtual void Store(ISharedPreferencesEditor editor, Java.Lang.Object value) => editor.PutString(Key, (string)value);

        internal void Refresh()
        {
            if (Row != null) Row.Text = $"{Title?.TrimEnd(':')}: {ValueText}" + (Summary == null ? "" : " (" + Summary + ")");
        }

        /// <summary>As a user's choice: the listeners are asked, then the value is kept unless one refused it.</summary>
        internal void Change(string value)
        {
            var newValue = Parse(value);
            var args = new PreferenceChangeEventArgs(true, newValue);
            PreferenceChange?.Invoke(this, args);
            if (!args.Handled) return;
            var editor = Prefs.Edit();
            Store(editor, newValue);
            editor.Commit();
            Refresh();
        }

        /// <summary>
        /// Only elements that carry a key are built here, and nested screens are flattened into one
        /// list. Android also builds keyless preferences such as categories, and it keeps the
        /// screen hierarchy.
        /// </summary>
        internal static IEnumerable<Preference> Read(Context context, int resId)
            => XDocument.Load(ResourceTable.File(resId, "xml")).Root.Descendants().Where(e => e.Attributes().Any(a => a.Name.LocalName == "key")).Select(e =>
            {
                var attrs = new XmlAttrs(e, context);
                switch (e.Name.LocalName)
                {
                    case "ListPreference": return new ListPreference(context, attrs);
                    case "CheckBoxPreference":
                    // A SwitchPreference element becomes a CheckBoxPreference here, whereas
                    // Android has a separate SwitchPreference class.
                    case "SwitchPreference": return new CheckBoxPreference(context, attrs);
                    default: return new Preference(context, attrs);
                }
            }).ToList();

        public class PreferenceChangeEventArgs : EventArgs
        {
            public PreferenceChangeEventArgs(bool handled, Java.Lang.Object newValue)
            {
                Handled = handled;
                NewValue = newValue;
            }

            public bool Handled { get; set; }
            public Java.Lang.Object NewValue { get; }
        }
    }

    public class ListPreference : Preference
    {
        private readonly string[] _entries;
        private readonly string[] _values;

        internal ListPreference(Context context, XmlAttrs attrs) : base(context, attrs)
        {
            var language = context.Resources.Configuration.Locale.Language;
            _entries = ResourceTable.Resolve(attrs.Get("entries"), language) as string[] ?? new string[0];
            _values = ResourceTable.Resolve(attrs.Get("entryValues"), language) as string[] ?? new string[0];
        }

        internal override string ValueText
        {
            get
            {
                var i = Array.IndexOf(_values, base.ValueText);
                return i >= 0 && i < _entries.Length ? _entries[i] : base.ValueText;
            }
        }
    }

    public class CheckBoxPreference : Preference
    {
        internal CheckBoxPreference(Context context, XmlAttrs attrs) : base(context, attrs) { }

        internal override string ValueText => Prefs.GetBoolean(Key, DefaultValue == "true") ? "on" : "off";
        internal override Java.Lang.Object Parse(string value) => value == "true" || value == "on" || value == "1";
        internal override void Store(ISharedPreferencesEditor editor, Java.Lang.Object value) => editor.PutBoolean(Key, (bool)Java.Lang.Object.Unbox(value));
    }
}
