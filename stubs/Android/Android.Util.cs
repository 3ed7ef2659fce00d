// Stand-in for Android.Util and Android.Text (Mono.Android): attribute sets, logcat, display metrics, spanned text from HTML.
using System.Net;
using System.Text.RegularExpressions;
using Android.App;

namespace Android.Util
{
    public interface IAttributeSet { }

    /// <summary>Logcat: lines go to AndroidHost.Logcat.</summary>
    public static class Log
    {
        private static int Write(string level, string tag, string msg)
        {
            var w = AndroidHost.Logcat;
            if (w != null) lock (w) w.WriteLine($"{level}/{tag}: {msg}");
            return 0;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Wtf(string tag, string msg) => Write("F", tag, msg);
    }

    public class LruCache : Java.Lang.Object
    {
        public LruCache(int maxSize) { }
    }

    /// <summary>A 1080 pixels wide phone at density 2.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density => 2f;
        public int WidthPixels => 1080;
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    public enum FromHtmlOptions { ModeLegacy = 0 }

    /// <summary>Html.FromHtml keeps the text of the markup: breaks and paragraphs become new lines, entities are decoded.</summary>
    public static class Html
    {
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = Regex.Replace(source ?? "", @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|h\d)>", "\n\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            return new SpannedString(text);
        }

        private sealed class SpannedString : Java.Lang.Object, ISpanned
        {
            private readonly string _text;
            public SpannedString(string text) { _text = text; }
            public override string ToString() => _text;
        }
    }
}
