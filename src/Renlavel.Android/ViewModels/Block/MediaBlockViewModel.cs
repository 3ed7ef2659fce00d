/*
 * Gives views a media block node's main media: whether it is a video, preview and fullscreen image
 * URIs, an HTML caption, and a remote video URL. The image URIs use the Regular format when
 * IsRegular is true and the Compact format otherwise. Each property reads the node again on every
 * access.
 */
using System;
using System.Threading.Tasks;
using Android.Text;
using Fluid.Android;
using Fluid.Localization;
using Custom.Media.Common;
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels.Block
{
	public class MediaBlockViewModel : RenlavelNodeViewModel, IMediaBlockViewModel
	{
		public bool IsMainMediaVideo
		{
			get
			{
				var media = Node.GetMedia(CustomMediaSemantic.MainMedia);
				// The node counts as a video if its main media file is a video or if it has any
				// YouTube URL string, even when no media is attached.
				bool fileVideo = (media != null && media.IsVideo);
				bool youTubeVideo = (Node.GetString(CustomTextSemantic.YouTubeVideoUrl) != null);
				return fileVideo || youTubeVideo;
			}
		}

		[Localizable]
		public virtual Task<Uri> MainMediaPreview => !IsRegular ? this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.TopContentImageCompact) : this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.TopContentImageRegular);

		[Localizable]
		public virtual ISpanned MainMediaCaption => HtmlHelper.FromHtmlCompat(Node.GetString(CustomTextSemantic.MainMediaCaption) ?? " ");

		[Localizable]
		public virtual Task<Uri> MainMediaUrl => !IsRegular ? this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.ZoomableFullscreenImageCompact) : this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.ZoomableFullscreenImageRegular);

		[Localizable]
		public virtual Task<Uri> MainMediaRemoteVideoUrl
		{
			get
			{
				// Uses the 720p format when the node lists it. Otherwise it builds the server URL
				// for that format id straight from the media id and wraps it in a completed task.
				if (this.MediaFormatExists(CustomMediaSemantic.MainMedia, CustomMediaFormat.Video720pHq))
					return this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.Video720pHq);
				
				MediaData mediaData = Node.GetMedia(CustomMediaSemantic.MainMedia);
				return Task.FromResult(ServerInfoProvider.FileUrl(mediaData.Id, CustomMediaFormat.Video720pHq.Id));
			}
		}

		public MediaBlockViewModel(NodeData node)
			: base(node)
		{
		}
	}
}
