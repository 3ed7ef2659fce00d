/*
 * Base view model for item nodes. It implements both the media-block and the text-block view model
 * interfaces, so one item can drive both media views and text views. It gives the description,
 * caption, button title and background. It gives the main media as a preview URI, a decoded
 * bitmap, a fullscreen URI or a 720p video URI, plus a voice-over track for the current language.
 * Tours, tour groups and questions derive from it and add their own fields.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Text;
using Fluid.Android;
using Fluid.Localization;
using Custom.Media.Common;
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;

namespace Renlavel.Android.ViewModels
{
	public class ItemViewModel : ListableNodeViewModel, IMediaBlockViewModel, ITextBlockNodeViewModel
	{
		[Localizable]
		public virtual ISpanned Description => HtmlHelper.FromHtmlCompat(Node.GetString(TextSemantic.Description) ?? string.Empty);

		[Localizable]
		public virtual string DescriptionHtml => HtmlHelper.StringHtmlToWebViewHtml(Node.GetString(TextSemantic.Description));

		[Localizable]
		public virtual ISpanned MainMediaCaption => HtmlHelper.FromHtmlCompat(Node.GetString(CustomTextSemantic.MainMediaCaption) ?? " ");

		[Localizable]
		public virtual string NextButtonTitle => Node.GetString(CustomTextSemantic.NextButtonTitle);

		[Localizable]
		public virtual Task<Uri> Background
		{
			get
			{
				// Returns a null task when there is no background media, so callers check for null
				// before awaiting.
				if (Node.GetMedia(CustomMediaSemantic.Background) == null)
					return null;
				return !IsRegular ? this.GetFileAsync(CustomMediaSemantic.Background, CustomMediaFormat.BackgroundCompact) : this.GetFileAsync(CustomMediaSemantic.Background, CustomMediaFormat.BackgroundRegular);
			}
		}

		/// <summary>
		/// Views can test this before asking for the main media URIs below.
		/// </summary>
		[Localizable]
		public virtual bool IsEmptyMainMedia => Node.GetMedia(CustomMediaSemantic.MainMedia) == null;

		[Localizable]
		public virtual Task<Uri> MainMediaPreview
			=> !IsRegular ? this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.TopContentImageCompact) : this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.TopContentImageRegular);

		[Localizable]
		public virtual Task<Bitmap> MainMediaBitmap
			=> !IsRegular ? this.GetBitmapAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.ZoomableFullscreenImageCompact, 2) : this.GetBitmapAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.ZoomableFullscreenImageRegular, 2);

		[Localizable]
		public virtual Task<Uri> MainMediaUrl
			=> !IsRegular ? this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.ZoomableFullscreenImageCompact) : this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.ZoomableFullscreenImageRegular);

		/// <summary>
		/// Unlike MediaBlockViewModel, this builds no fallback URL; it calls GetFileAsync for the
		/// 720p format directly.
		/// </summary>
		[Localizable]
		public virtual Task<Uri> MainMediaRemoteVideoUrl => this.GetFileAsync(CustomMediaSemantic.MainMedia, CustomMediaFormat.Video720pHq);


		public bool IsMainMediaVideo
		{
			get
			{
				var media = Node.GetMedia(CustomMediaSemantic.MainMedia);
				bool fileVideo = (media != null && media.IsVideo);
				bool youTubeVideo = (Node.GetString(CustomTextSemantic.YouTubeVideoUrl) != null);
				return fileVideo || youTubeVideo;
			}
		}

		public bool HasVoiceOver
		{
			get
			{
				// Automatic voice-over is checked before custom voice-over, and each lookup uses
				// Localization.CurrentLanguage.
				if (Node.GetMedia(MediaSemantic.AutomaticVoiceOver, Localization.CurrentLanguage, false) != null)
					return true;
				if (Node.GetMedia(MediaSemantic.CustomVoiceOver, Localization.CurrentLanguage, false) != null)
					return true;
				return false;
			}
		}

		public Task<Uri> VoiceOver
		{
			get
			{
				// Uses the same order as HasVoiceOver and returns the Original format of the first
				// voice-over found. It returns a null task in the cases where HasVoiceOver is
				// false.
				if (Node.GetMedia(MediaSemantic.AutomaticVoiceOver, Localization.CurrentLanguage, false) != null)
					return this.GetFileAsync(MediaSemantic.AutomaticVoiceOver, MediaFormat.Original, null, Localization.CurrentLanguage, false);
				if (Node.GetMedia(MediaSemantic.CustomVoiceOver, Localization.CurrentLanguage, false) != null)
					return this.GetFileAsync(MediaSemantic.CustomVoiceOver, MediaFormat.Original, null, Localization.CurrentLanguage, false);
				return null;
			}
		}

		[Localizable]
		public string BeaconMinor => Node.GetString(CustomTextSemantic.BeaconMinor);

		public ItemViewModel(NodeData node)
			: base(node)
		{
		}

	}
}
