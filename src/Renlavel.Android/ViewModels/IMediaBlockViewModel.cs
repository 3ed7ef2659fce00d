/*
 * Main media of a block: preview, media and remote video URIs resolve asynchronously, alongside
 * video and YouTube flags, a YouTube URI and a styled caption.
 */
using System.Threading.Tasks;
using Android.Media;
using Android.Text;

namespace Renlavel.Android.ViewModels
{
    public interface IMediaBlockViewModel
    {
        Task<System.Uri> MainMediaPreview { get; }
        Task<System.Uri> MainMediaUrl { get; }
        Task<System.Uri> MainMediaRemoteVideoUrl { get; }
        bool IsMainMediaVideo { get; }
        bool HasYouTubeVideo { get; }
        System.Uri YouTubeVideoUrl { get; }
        ISpanned MainMediaCaption { get; }
    }
}
