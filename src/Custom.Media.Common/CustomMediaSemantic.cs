/*
 * Declares media semantics as static fields. In Initialize, it sets which media types each one
 * accepts and which CustomMediaFormat formats it receives. It also adjusts two semantics from the
 * base: Logo gains formats, and CustomVoiceOver is limited to audio in the original format.
 */
namespace Custom.Media.Common
{
	using Cydanor.Media.Models;
	using Fluid.Common;
	using System.Collections.Generic;
	using System.Linq;

	public class CustomMediaSemantic : MediaSemantic
	{
		/// <summary>
		/// Ids run from 32 to 39 but are declared out of numeric order. Only Background and
		/// ListBackground are marked AdminOnly.
		/// </summary>
		public static CustomMediaSemantic MainMedia = new CustomMediaSemantic(32, "MainMedia");
		public static CustomMediaSemantic DestinationImage = new CustomMediaSemantic(38, "DestinationImage");
		public static CustomMediaSemantic GalleryItemMedia = new CustomMediaSemantic(34, "GalleryItemMedia");
		public static CustomMediaSemantic Background = new CustomMediaSemantic(35, "Background") { AdminOnly = true };
		public static CustomMediaSemantic ListBackground = new CustomMediaSemantic(36, "ListBackground") { AdminOnly = true };
		public static CustomMediaSemantic ExternalImage = new CustomMediaSemantic(37, "ExternalImage");
		public static CustomMediaSemantic TourGroupRowImage = new CustomMediaSemantic(39, "TourGroupRowImage");

		protected CustomMediaSemantic(int id, string name) : base(id, name)
		{
		}

		/// <summary>
		/// Reading CustomMediaFormat fields here triggers that type's static initialization first,
		/// so every format passed below is already built.
		/// </summary>
		static void Initialize()
		{
			Logo.AddFormats(new MediaFormat[] { CustomMediaFormat.LogoCompact, CustomMediaFormat.LogoRegular, CustomMediaFormat.TableViewThumbnail });

			MainMedia.AllowedMediaTypes = new MediaType[] { MediaType.Image, MediaType.Video };
			// MainMedia gets only the 720p video format, not Video1080pHq.
			MainMedia.AddFormats(new MediaFormat[] { CustomMediaFormat.TopContentImageCompact, CustomMediaFormat.TopContentImageRegular, CustomMediaFormat.ZoomableFullscreenImageCompact, CustomMediaFormat.ZoomableFullscreenImageRegular, CustomMediaFormat.TableViewThumbnail, CustomMediaFormat.Video720pHq });

            DestinationImage.AllowedMediaTypes = new MediaType[] { MediaType.Image };
            // Starts from every format that AllDeclaredBy<MediaFormat>() returns except
            // Thumb32x32; Except also drops duplicates from that sequence. The four custom image
            // formats are appended next, and the whole list goes to SetFormats instead of
            // AddFormats.
            var destinationFormats = MediaFormat.AllDeclaredBy<MediaFormat>().Except(MediaFormat.Thumb32x32).ToList();

            destinationFormats.AddRange(new List<MediaFormat>
            {
                CustomMediaFormat.TopContentImageCompact,
                CustomMediaFormat.TopContentImageRegular,
                CustomMediaFormat.ZoomableFullscreenImageCompact,
                CustomMediaFormat.ZoomableFullscreenImageRegular
            });

            DestinationImage.SetFormats(destinationFormats.ToArray());

			GalleryItemMedia.AllowedMediaTypes = new MediaType[] { MediaType.Image, MediaType.Video };
			GalleryItemMedia.AddFormats(new MediaFormat[] { CustomMediaFormat.ZoomableFullscreenImageCompact, CustomMediaFormat.ZoomableFullscreenImageRegular, CustomMediaFormat.GalleryItemThumbnail, CustomMediaFormat.Video720pHq });

			// Background and ListBackground both take images only and the same two background
			// formats.
			Background.AllowedMediaTypes = new MediaType[] { MediaType.Image};
			Background.AddFormats(new MediaFormat[] { CustomMediaFormat.BackgroundCompact, CustomMediaFormat.BackgroundRegular });

			ListBackground.AllowedMediaTypes = new MediaType[] { MediaType.Image};
			ListBackground.AddFormats(new MediaFormat[] { CustomMediaFormat.BackgroundCompact, CustomMediaFormat.BackgroundRegular });

			ExternalImage.AllowedMediaTypes = new MediaType[] { MediaType.Image };
			ExternalImage.AddFormats(new MediaFormat[] { CustomMediaFormat.TableViewThumbnail });

			TourGroupRowImage.AllowedMediaTypes = new MediaType[] { MediaType.Image };
			TourGroupRowImage.AddFormats(new MediaFormat[] { CustomMediaFormat.TourGroupRowImage });

            // CustomVoiceOver is given a one-element array holding MediaFormat.Original through
            // the Formats property, instead of through AddFormats.
            MediaSemantic.CustomVoiceOver.AllowedMediaTypes = new MediaType[] { MediaType.Audio };
            MediaSemantic.CustomVoiceOver.Formats = new MediaFormat[] { MediaFormat.Original };
		}
	}
}
