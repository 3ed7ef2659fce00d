using Android.Text;

namespace Fluid.Android
{
    public static class HtmlHelper
    {
        public static ISpanned FromHtmlCompat(string html) => Html.FromHtml(html, FromHtmlOptions.ModeLegacy);

        /// <summary>
        /// Null gives an empty page; line breaks become &lt;br/&gt;, which a web view would
        /// otherwise drop.
        /// </summary>
        public static string StringHtmlToWebViewHtml(string html) => html?.Replace("\r\n", "\n").Replace("\n", "<br/>") ?? string.Empty;
    }
}
