/*
 * Small extension helpers for Android: carrying a parcelable payload in an intent, listing a view
 * group's children, converting URIs, reading an asset file as text and parsing HTML.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Text;
using Android.Views;

namespace Fluid.Android
{
    public static class IntentExtensions
    {
        /// <summary>
        /// SetPayload and GetPayload share this one extra key, so an intent carries at most one
        /// payload, and a second SetPayload replaces the first.
        /// </summary>
        private const string PayloadKey = "Payload";

        public static void SetPayload(this Intent intent, IParcelable payload) => intent.PutExtra(PayloadKey, payload);

        /// <summary>
        /// Returns null when the extra is missing or is not a T, because as yields null instead of
        /// throwing.
        /// </summary>
        public static T GetPayload<T>(this Intent intent) where T : class, IParcelable => intent.GetParcelableExtra(PayloadKey) as T;
    }

    public static class ViewGroupExtensions
    {
        public static List<View> GetChildViews(this ViewGroup viewGroup) => Enumerable.Range(0, viewGroup.ChildCount).Select(viewGroup.GetChildAt).ToList();
    }

    public static class UriExtensions
    {
        /// <summary>
        /// A relative URI has no AbsoluteUri, so its original text goes to the Android parser
        /// instead.
        /// </summary>
        public static global::Android.Net.Uri ToAndroidUri(this System.Uri uri) => global::Android.Net.Uri.Parse(uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString);
    }

    public static class AssetManagerExtensions
    {
        public static string ReadAllText(this AssetManager assets, string fileName)
        {
            // The using disposes the reader, and with it the asset stream, even when reading
            // fails.
            using (var reader = new StreamReader(assets.Open(fileName)))
                return reader.ReadToEnd();
        }
    }

    public static class StringExtensions
    {
        public static ISpanned FromHtmlCompat(this string html) => HtmlHelper.FromHtmlCompat(html);
    }
}
