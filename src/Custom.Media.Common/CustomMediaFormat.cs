/*
 * Defines the image, video and deprecated media formats as public static fields, built once when
 * the type initializes. Most image formats come in pairs: a Compact variant and a
 * higher-resolution Regular one. The thumbnails and the tour group row use DeviceType.Any instead.
 * Video formats come from VideoMediaFormat.CreateMp4, and each deprecated format wraps the current
 * format that replaces it. Across all these fields, ids 32 to 52 are each used exactly once.
 */
namespace Custom.Media.Common
{
	using Cydanor.Media.Models;
	using System;

	/// <summary>
	/// Custom media formats.
	/// </summary>
	public class CustomMediaFormat : MediaFormat
	{
		/// <summary>
		/// Special format with 1080x675 resolution. See <see cref="ImageMediaFormat"/>.
		/// </summary>		
        public static ImageMediaFormat TopContentImageCompact = new ImageMediaFormat(44, "TopContentImageCompact", DeviceType.Compact, ContentType.ImageJpeg, MediaType.Image, MediaType.Video)
        {
            Width = 1080,
            Height = 675,
            ResizeMode = ResizeMode.OutBox
        };

        /// <summary>
        /// This is the Regular counterpart of TopContentImageCompact. 2048x1280 keeps the same 1.6
        /// aspect ratio as 1080x675, so both variants share one shape.
        /// </summary>
        public static ImageMediaFormat TopContentImageRegular = new ImageMediaFormat(45, "TopContentImageRegular", DeviceType.Regular, ContentType.ImageJpeg, MediaType.Image, MediaType.Video)
        {
            Width = 2048,
            Height = 1280,
            ResizeMode = ResizeMode.OutBox
        };

        /// <summary>
		/// Zoomable fullscreen image format.
		/// </summary>
		public static ImageMediaFormat ZoomableFullscreenImageCompact = new ImageMediaFormat(46, "ZoomableFullscreenImageCompact", DeviceType.Compact, ContentType.ImageJpeg, MediaType.Image)
        {
            Width = 3600,
            Height = 3600,
            ResizeMode = ResizeMode.Fill
        };

        /// <summary>
        /// Same as ZoomableFullscreenImageCompact, but with 5000x5000 pixels.
        /// </summary>
        public static ImageMediaFormat ZoomableFullscreenImageRegular = new ImageMediaFormat(47, "ZoomableFullscreenImageRegular", DeviceType.Regular, ContentType.ImageJpeg, MediaType.Image)
        {
            Width = 5000,
            Height = 5000,
            ResizeMode = ResizeMode.Fill
        };

        /// <summary>
        /// Logo for compact devices (1080x1080).
        /// </summary>
        public static ImageMediaFormat LogoCompact = new ImageMediaFormat(48, "LogoCompact", DeviceType.Compact, ContentType.ImagePng, MediaType.Image, MediaType.Video)
        {
            Width = 1080,
            Height = 1080,
            ResizeMode = ResizeMode.Fill
        };

        /// <summary>
        /// Logo for regular devices (2048x2048).
        /// </summary>
        public static ImageMediaFormat LogoRegular = new ImageMediaFormat(49, "LogoRegular", DeviceType.Regular, ContentType.ImagePng, MediaType.Image, MediaType.Video)
        {
            Width = 2048,
            Height = 2048,
            ResizeMode = ResizeMode.Fill
        };

        /// <summary>
        /// Portrait background for compact devices; 1080x1920 is a 9:16 ratio (0.5625).
        /// </summary>
        public static ImageMediaFormat BackgroundCompact = new ImageMediaFormat(50, "BackgroundCompact", DeviceType.Compact, ContentType.ImageJpeg, MediaType.Image, MediaType.Video)
        {
            Width = 1080,
            Height = 1920,

            ResizeMode = ResizeMode.OutBox
        };

        /// <summary>
        /// 2048x2732 is close to 3:4 (about 0.75). That differs from the compact background's
        /// 0.5625, so the two background variants do not share one shape.
        /// </summary>
        public static ImageMediaFormat BackgroundRegular = new ImageMediaFormat(51, "BackgroundRegular", DeviceType.Regular, ContentType.ImageJpeg, MediaType.Image, MediaType.Video)
        {
            Width = 2048,
            Height = 2732,

            ResizeMode = ResizeMode.OutBox
        };

        /// <summary>
        /// Table View thumbnail.
        /// </summary>
        public static ImageMediaFormat TableViewThumbnail = new ImageMediaFormat(35, "TableViewThumbnail", DeviceType.Any, ContentType.ImageJpeg, MediaType.Image, MediaType.Video)
        {
            Width = 188,
            Height = 188,
            ResizeMode = ResizeMode.OutBox
        };

        /// <summary>
        /// Gallery Item thumbnail.
        /// </summary>
        public static ImageMediaFormat GalleryItemThumbnail = new ImageMediaFormat(41, "GalleryItemThumbnail", DeviceType.Any, ContentType.ImageJpeg, MediaType.Image, MediaType.Video)
        {
            Width = 264,
            Height = 200,
            ResizeMode = ResizeMode.OutBox
        };

        /// <summary>
        /// Same 1080x675 size as TopContentImageCompact, but for any device type and for images
        /// only, without MediaType.Video.
        /// </summary>
        public static ImageMediaFormat TourGroupRowImage = new ImageMediaFormat(52, "TourGroupRowImage", DeviceType.Any, ContentType.ImageJpeg, MediaType.Image)
        {
            Width = 1080,
            Height = 675,

            ResizeMode = ResizeMode.OutBox
        };

        /// <summary>
        /// Compact video at 720p with a bit rate of 2000. The regular counterpart below uses 25000,
        /// 12.5 times higher, at 1080p; both share the same audio settings and
        /// ResizeDirection.Input.
        /// </summary>
        public static VideoMediaFormat Video720pHq = VideoMediaFormat.CreateMp4(37, "Video720pHq", DeviceType.Compact, VideoResolution.Hd720, new VideoBitRate(2000), AudioSampleRate.High, AudioBitRate.Medium, ResizeDirection.Input);

        /// <summary>
        /// In CustomMediaSemantic, MainMedia and GalleryItemMedia register only Video720pHq, and no
        /// semantic there adds this format.
        /// </summary>
        public static VideoMediaFormat Video1080pHq = VideoMediaFormat.CreateMp4(38, "Video1080pHq", DeviceType.Regular, VideoResolution.Hd1080, new VideoBitRate(25000), AudioSampleRate.High, AudioBitRate.Medium, ResizeDirection.Input);

        /// <summary>
        /// Each deprecated format keeps its old id and points at its replacement. Static field
        /// initializers run in textual order, so these fields must stay below the formats they
        /// reference; if moved above, they would capture null.
        /// </summary>
        [Obsolete("Use TopContentImageCompact instead.")]
		public static DeprecatedMediaFormat DeprecatedMediumImage = new DeprecatedMediaFormat(33, "DeprecatedMediumImage", TopContentImageCompact);

        [Obsolete("Use TopContentImageRegular instead.")]
        public static DeprecatedMediaFormat DeprecatedMediumImage2x = new DeprecatedMediaFormat(36, "DeprecatedMediumImage2x", TopContentImageRegular);

        [Obsolete("Use ZoomableFullscreenImageCompact instead.")]
        public static DeprecatedMediaFormat DeprecatedLargeImage = new DeprecatedMediaFormat(32, "DeprecatedLargeImage", ZoomableFullscreenImageCompact);

        [Obsolete("Use ZoomableFullscreenImageRegular instead.")]
        public static DeprecatedMediaFormat DeprecatedLargeImage2x = new DeprecatedMediaFormat(39, "DeprecatedLargeImage2x", ZoomableFullscreenImageRegular);

        [Obsolete("Use LogoCompact instead.")]
        public static DeprecatedMediaFormat DeprecatedLogo = new DeprecatedMediaFormat(42, "DeprecatedLogo", LogoCompact);

        [Obsolete("Use LogoRegular instead.")]
        public static DeprecatedMediaFormat DeprecatedLogo2x = new DeprecatedMediaFormat(43, "DeprecatedLogo2x", LogoRegular);

        [Obsolete("Use TableViewThumbnail instead.")]
        public static DeprecatedMediaFormat DeprecatedIosTableViewThumbnail = new DeprecatedMediaFormat(34, "DeprecatedIosTableViewThumbnail", TableViewThumbnail);

        [Obsolete("Use GalleryItemThumbnail instead.")]
        public static DeprecatedMediaFormat DeprecatedGalleryItemThumbnail = new DeprecatedMediaFormat(40, "DeprecatedGalleryItemThumbnail", GalleryItemThumbnail);

        /// <summary>
        /// Forwards all arguments to MediaFormat. No field in this class is built through it, since
        /// each field is an ImageMediaFormat, VideoMediaFormat or DeprecatedMediaFormat.
        /// </summary>
        public CustomMediaFormat(int id, string name, DeviceType deviceType, ContentType targetContentType, params MediaType[] mediaTypes) : base(id, name, deviceType, targetContentType, mediaTypes)
		{
		}
	}
}
