/*
 * Exposes a destination node's name, as plain text and as a centred bold HTML paragraph, and its
 * destination image as the main media for a media block. The preview and the full-size image both
 * come from the same DestinationImage media. IsRegular picks between the regular and compact
 * variant of each format.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Fluid.Android;
using Renlavel.Android.Extensions;
using System;
using System.Threading.Tasks;
using Custom.Media.Common;
using Fluid.Localization;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;

namespace Renlavel.Android.ViewModels
{
    public class DestinationViewModel : ItemViewModel, IMediaBlockViewModel
    {
        [Localizable]
        public virtual string DestinationName
        {
            get { return Node.GetString(CustomTextSemantic.DestinationName); }
        }

        [Localizable]
        public virtual string DestinationNameHtml
        {
            get
            {
                string title = Node.GetString(CustomTextSemantic.DestinationName);
                // Trailing CR/LF are trimmed so the paragraph gets no stray line break; e.g.
                // "Rome\r\n" becomes a styled <p> holding "Rome", while a null or empty name gives
                // an empty <p></p>.
                return !string.IsNullOrEmpty(title) ?
                    "<p style='font-size:18px;font-weight: bold;text-align:center;'>" + title.TrimEnd('\r', '\n') + "</p>" :
                    "<p></p>";
            }
        }

        [Localizable]
        public override Task<Uri> MainMediaPreview => GetMainMediaPreviewFile();

        [Localizable]
        public override Task<Uri> MainMediaUrl => GetMainMediaFile();

        private Task<Uri> GetMainMediaPreviewFile()
        {
            // When the node has no destination image this returns null rather than a task of null,
            // so callers must check before awaiting; the full-size getter below does the same.
            if (Node.GetMedia(CustomMediaSemantic.DestinationImage) == null)
            {
                return null;
            }

            return IsRegular ?
                this.GetFileAsync(CustomMediaSemantic.DestinationImage, CustomMediaFormat.TopContentImageRegular) :
                this.GetFileAsync(CustomMediaSemantic.DestinationImage, CustomMediaFormat.TopContentImageCompact);
        }

        private Task<Uri> GetMainMediaFile()
        {
            if (Node.GetMedia(CustomMediaSemantic.DestinationImage) == null)
            {
                return null;
            }

            return IsRegular ?
                this.GetFileAsync(CustomMediaSemantic.DestinationImage, CustomMediaFormat.ZoomableFullscreenImageRegular) :
                this.GetFileAsync(CustomMediaSemantic.DestinationImage, CustomMediaFormat.ZoomableFullscreenImageCompact);
        }
        
        public DestinationViewModel(NodeData node) : base(node)
        {
        }
    }
}
