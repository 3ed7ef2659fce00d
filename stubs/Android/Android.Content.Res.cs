// Stand-in for Android.Content.Res (Mono.Android): resources read from the app's Resources folder, ids named through its Resource class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Util;
using Android.Views;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal Resources(Configuration configuration) { Configuration = configuration; }

        public Configuration Configuration { get; }
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public string GetString(int id) => (string)ResourceTable.Value(id, "string", Configuration.Locale.Language);
        public string GetString(int id, params object[] formatArgs) => ResourceTable.Format(GetString(id), formatArgs);
        public string GetText(int id) => GetString(id);
        public int GetInteger(int id) => int.Parse((string)ResourceTable.Value(id, "integer", Configuration.Locale.Language), CultureInfo.InvariantCulture);
        internal int GetColorValue(int id) => ResourceTable.ParseColor((string)ResourceTable.Value(id, "color", Configuration.Locale.Language));

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// Only the attribute set is read. The theme, defStyleAttr and defStyleRes are ignored,
            /// unlike Android, which falls back to them.
            /// </summary>
            public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set as XmlAttrs, attrs);
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Configuration() { }
        public Configuration(Configuration o) { Locale = o.Locale; SmallestScreenWidthDp = o.SmallestScreenWidthDp; }

        public Java.Util.Locale Locale { get; private set; } = new Java.Util.Locale(AndroidHost.DeviceLanguage);
        /// <summary>
        /// This is fixed at 540, where Android reports the device's own smallest width.
        /// </summary>
        public int SmallestScreenWidthDp { get; private set; } = 540;
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
    }

    public class TypedArray : Java.Lang.Object
    {
        private readonly XmlAttrs _set;
        private readonly int[] _attrs;

        internal TypedArray(XmlAttrs set, int[] attrs) { _set = set; _attrs = attrs; }

        public float GetFloat(int index, float defValue)
        {
            var value = _set?.Get(ResourceTable.Name(_attrs[index]));
            return value == null ? defValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public void Recycle() { }
    }

    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AndroidHost.AssetsDir, fileName));
    }

    /// <summary>
    /// Resource ids and names from the app's Resource class (AndroidHost.ResourceType) by reflection,
    /// and the values of Resources/values*/ *.xml.
    /// </summary>
    internal static class ResourceTable
    {
        private static readonly object Gate = new object();
        private static Dictionary<int, (string Kind, string Name)> s_byId;
        private static Dictionary<string, int> s_byName;
        private static Dictionary<string, Dictionary<string, object>> s_values;

        internal static void Reset() { lock (Gate) s_byId = null; }

        private static void Load()
        {
            lock (Gate)
            {
                if (s_byId != null) return;
                var byId = new Dictionary<int, (string, string)>();
                s_byName = new Dictionary<string, int>();
                foreach (var nested in AndroidHost.ResourceType?.GetNestedTypes() ?? Type.EmptyTypes)
                {
                    if (nested.Name == "Styleable") continue;
                    var kind = nested.Name == "Animation" ? "anim" : nested.Name == "Attribute" ? "attr" : nested.Name.ToLowerInvariant();
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var id = (int)f.GetValue(null);
                        byId[id] = (kind, f.Name);
                        s_byName[kind + "/" + f.Name] = id;
                    }
                }
                s_values = new Dictionary<string, Dictionary<string, object>>();
                var dirs = Directory.Exists(AndroidHost.ResourcesDir) ? Directory.GetDirectories(AndroidHost.ResourcesDir, "values*") : new string[0];
                foreach (var dir in dirs)
                {
                    var qualifier = Path.GetFileName(dir).Length > 7 ? Path.GetFileName(dir).Substring(7) : "";
                    var values = s_values[qualifier] = new Dictionary<string, object>();
                    foreach (var e in Directory.GetFiles(dir, "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements()))
                    {
                        var kind = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                        if (kind.EndsWith("-array")) values["array/" + (string)e.Attribute("name")] = e.Elements("item").Select(i => Text(i.Value)).ToArray();
                        else if (kind != "declare-styleable" && kind != "style") values[kind + "/" + (string)e.Attribute("name")] = Text(e.Value);
                    }
                }
                s_byId = byId;
            }
        }

        /// <summary>The string as aapt keeps it: quotes kept literally, else whitespace collapsed, escapes undone.</summary>
        private static string Text(string raw)
        {
            var s = raw.Length > 1 && raw[0] == '"' && raw[raw.Length - 1] == '"' ? raw.Substring(1, raw.Length - 2) : Regex.Replace(raw.Trim(), @"\s+", " ");
            return Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
        }

        public static string Name(int id) { Load(); return s_byId.TryGetValue(id, out var e) ? e.Name : null; }
        public static string Kind(int id) { Load(); return s_byId.TryGetValue(id, out var e) ? e.Kind : null; }

        public static int Id(string kind, string name)
        {
            Load();
            return s_byName.TryGetValue(kind + "/" + name, out var id) ? id : 0;
        }

        /// <summary>The value of id, looked up first in values-LANG, then in values.</summary>
        public static object Value(int id, string kind, string language)
        {
            var name = Name(id);
            var value = name == null ? null : Lookup(kind + "/" + name, language);
            return value ?? throw new Resources.NotFoundException($"{kind} resource ID #0x{id:x}{(name == null ? "" : " (" + name + ")")} not found");
        }

        private static object Lookup(string key, string language)
        {
            Load();
            foreach (var q in new[] { language, "" })
                if (q != null && s_values.TryGetValue(q, out var values) && values.TryGetValue(key, out var v))
                    return v is string s && s.StartsWith("@") ? Resolve(s, language) : v;
            return null;
        }

        /// <summary>"@kind/name" (or "@+id/name") to its value; other text as it is.</summary>
        public static object Resolve(string text, string language)
        {
            var m = text == null ? null : Regex.Match(text, @"^@\+?(\w+)/(\w+)$");
            return m == null || !m.Success ? text : Lookup(m.Groups[1].Value + "/" + m.Groups[2].Value, language) ?? text;
        }

        /// <summary>The file res/DIR/NAME.xml of a layout, xml or menu id.</summary>
        public static string File(int id, string dir)
        {
            var name = Name(id) ?? throw new Resources.NotFoundException($"{dir} resource ID #0x{id:x} not found");
            var folder = Path.Combine(AndroidHost.ResourcesDir, dir);
            var path = Path.Combine(folder, name + ".xml");
            if (System.IO.File.Exists(path) || !Directory.Exists(folder)) return path;
            return Directory.GetFiles(folder).FirstOrDefault(f => string.Equals(Path.GetFileName(f), name + ".xml", StringComparison.OrdinalIgnoreCase)) ?? path;
        }

        public static int ParseColor(string text)
        {
            var hex = text.TrimStart('#');
            if (hex.Length <= 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            var value = uint.Parse(hex, NumberStyles.HexNumber);
            return (int)(hex.Length == 6 ? value | 0xFF000000 : value);
        }

        /// <summary>Java's String.format for the %s, %d, %f conversions a string resource holds.</summary>
        public static string Format(string format, object[] args)
        {
            var next = 0;
            return Regex.Replace(format, @"%(?:(\d+)\$)?[-#+ 0,(]*\d*(?:\.(\d+))?([a-zA-Z%])", m =>
            {
                var conversion = m.Groups[3].Value;
                if (conversion == "%") return "%";
                if (conversion == "n") return "\n";
                var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                // A missing argument gives empty text here, unlike Java, which throws
                // MissingFormatArgumentException.
                var arg = index < args.Length ? args[index] : null;
                if (conversion == "f" && m.Groups[2].Success && arg is IFormattable f) return f.ToString("F" + m.Groups[2].Value, CultureInfo.InvariantCulture);
                // A %f without a precision prints the value as .NET writes it, not with Java's six
                // default decimals.
                return Convert.ToString(arg, CultureInfo.InvariantCulture);
            });
        }
    }
}
