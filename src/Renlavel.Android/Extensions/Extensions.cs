using System;
using System.Threading.Tasks;
using Android.Graphics;
using Cydanor.Media.Loading;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;
using Fluid.Localization;

namespace Renlavel.Android.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Cuts a text longer than maxLength at its last space within maxLength, so no word is
        /// cut; a text without such a space is cut at maxLength.
        /// </summary>
        public static string SubStringToLastSpaceInner(this string text, int maxLength = 65)
        {
            if (text.Length <= maxLength)
                return text;

            var lastSpace = text.LastIndexOf(' ', maxLength);
            return text.Substring(0, lastSpace > 0 ? lastSpace : maxLength);
        }
    }

    public static class NodeViewModelMediaExtensions
    {
        /// <summary>
        /// The local file of the node's media in the given format, downloaded on demand; a task of
        /// null when the node has no such media or the file can't be had. A fallback format is
        /// tried when the first gives no file.
        /// </summary>
        public static async Task<Uri> GetFileAsync(this NodeViewModel viewModel, MediaSemantic semantic, MediaFormat format,
            MediaFormat fallbackFormat = null, Language language = null, bool languageFallback = true)
        {
            var media = viewModel.Node.GetMedia(semantic, language, languageFallback);
            if (media == null)
                return null;

            return await media.GetFileUrlAsync(format)
                   ?? (fallbackFormat == null ? null : await media.GetFileUrlAsync(fallbackFormat));
        }

        public static async Task<Bitmap> GetBitmapAsync(this NodeViewModel viewModel, MediaSemantic semantic, MediaFormat format, int inSampleSize)
        {
            var uri = await viewModel.GetFileAsync(semantic, format);
            return uri == null ? null : BitmapFactory.DecodeFile(uri.LocalPath, new BitmapFactory.Options { InSampleSize = inSampleSize });
        }

        public static bool MediaFormatExists(this NodeViewModel viewModel, MediaSemantic semantic, MediaFormat format)
        {
            var media = viewModel.Node.GetMedia(semantic);
            return media != null && media.MediaFormatExists(format);
        }
    }
}
