using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Renlavel.Android.Constants;

namespace Renlavel.Android.Helpers
{
    public static class UrlHelper
    {
        private static readonly Regex s_guid = new Regex("[0-9a-fA-F]{8}-([0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}");

        /// <summary>
        /// The video id is the v argument of a youtube.com link, or the path of a youtu.be or
        /// embed link.
        /// </summary>
        public static Uri YouTubeThumbnailUrlFromVideoUrl(Uri videoUrl, YouTubeFormat format)
        {
            var id = HttpUtility.ParseQueryString(videoUrl.Query)["v"] ?? videoUrl.Segments.Last().Trim('/');
            var name = format == YouTubeFormat.Large ? "hqdefault" : "default";
            return new Uri($"https://img.youtube.com/vi/{id}/{name}.jpg");
        }

        /// <summary>
        /// A QR code names its venue, then its node: the first id in the text is the client, the
        /// last the node. A code with one id stands for the venue itself. Both are null when the
        /// text holds no id.
        /// </summary>
        public static void ExtractIdsFromQrUrl(string url, out Guid? clientId, out Guid? nodeId)
        {
            var ids = s_guid.Matches(url ?? string.Empty).Select(m => Guid.Parse(m.Value)).ToList();
            clientId = ids.Count > 0 ? ids.First() : (Guid?)null;
            nodeId = ids.Count > 0 ? ids.Last() : (Guid?)null;
        }
    }
}
