/*
 * Gives one gallery entry: a fullscreen image whose format depends on IsRegular, a thumbnail in
 * one fixed format, and the description as spanned text or as HTML with a placeholder. It also
 * gives the item's video details.
 */
using System;
using System.Threading.Tasks;
using Android.Text;
using Custom.Media.Common;
using Fluid.Android;
using Fluid.Localization;
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels
{
	public class GalleryItemViewModel : RenlavelNodeViewModel
	{
		[Localizable]
		public virtual Task<Uri> Image => !IsRegular ? this.GetFileAsync(CustomMediaSemantic.GalleryItemMedia, CustomMediaFormat.ZoomableFullscreenImageCompact) : this.GetFileAsync(CustomMediaSemantic.GalleryItemMedia, CustomMediaFormat.ZoomableFullscreenImageRegular);

		[Localizable]
		public virtual Task<Uri> Thumbnail => this.GetFileAsync(CustomMediaSemantic.GalleryItemMedia, CustomMediaFormat.GalleryItemThumbnail);

		[Localizable]
		public virtual ISpanned Description
		{
			get
			{
				var description = Node.GetString(CustomTextSemantic.GalleryItemDescription);
				return description == null ? null : HtmlHelper.FromHtmlCompat(description);
			}
		}

		/// <summary>
		/// A missing description is replaced by a placeholder paragraph.
		/// </summary>
		[Localizable]
		public virtual string DescriptionHtml
			=> Node.GetString(CustomTextSemantic.GalleryItemDescription) ?? "<p>No Description Provided</p>";

		[Localizable]
		public virtual Uri VideoUrl
		{
			get
			{
				// A YouTube URL wins here and gives no file URL. Otherwise the 720p URL is built
				// straight from the media id, with no check that the format exists.
				if (HasYouTubeVideo)
					return null;
				var media = Node.GetMedia(CustomMediaSemantic.GalleryItemMedia);
				return ServerInfoProvider.FileUrl(media.Id, CustomMediaFormat.Video720pHq.Id);
			}
		}

		public bool IsGalleryMediaVideo
		{
			get
			{
				var media = Node.GetMedia(CustomMediaSemantic.GalleryItemMedia);
				bool fileVideo = (media != null && media.IsVideo);
				// Same rule as IsMainMediaVideo in the media block, but it reads the gallery-item
				// media semantic.
				bool youTubeVideo = (Node.GetString(CustomTextSemantic.YouTubeVideoUrl) != null);
				return fileVideo || youTubeVideo;
			}
		}

		public GalleryItemViewModel(NodeData node)
			: base(node)
		{
		}
	}
}
