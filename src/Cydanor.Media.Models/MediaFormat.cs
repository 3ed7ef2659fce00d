/*
 * Describes the renditions made of uploaded media. Each format names the device type it targets,
 * the content type to convert to and the media types it applies to. ImageMediaFormat adds a target
 * size and resize mode. VideoMediaFormat adds resolution, bit rates and resize direction, and
 * CreateMp4 builds one fixed to MP4 output for video only. Small value classes carry the video
 * resolution and the rates with their units.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// A rendition of a media file for a device type; the id is its bit in a media's formats mask.
    /// </summary>
    public class MediaFormat : IdObjectEnum<MediaFormat>, IMediaFormat
    {
        /// <summary>
        /// The uploaded file as it is; no target content type.
        /// </summary>
        public static readonly MediaFormat Original = new MediaFormat(0, "Original", DeviceType.Any, null, MediaType.Image, MediaType.Video, MediaType.Audio);
        /// <summary>
        /// A square 32-by-32 PNG thumbnail made from both images and videos; the object initializer
        /// sets size and resize mode after the base constructor has run.
        /// </summary>
        public static readonly ImageMediaFormat Thumb32x32 = new ImageMediaFormat(1, "Thumb32x32", DeviceType.Any, ContentType.ImagePng, MediaType.Image, MediaType.Video)
        {
            Width = 32,
            Height = 32,
            ResizeMode = ResizeMode.OutBox
        };

        public DeviceType DeviceType { get; }
        public ContentType TargetContentType { get; }
        public MediaType[] MediaTypes { get; }

        /// <summary>
        /// Because mediaTypes is params, a call listing no types gives an empty array, not null.
        /// </summary>
        public MediaFormat(int id, string name, DeviceType deviceType, ContentType targetContentType, params MediaType[] mediaTypes) : base(id, name)
        {
            DeviceType = deviceType;
            TargetContentType = targetContentType;
            // The array is stored as given, so a caller that passes its own array and changes it
            // later also changes this format.
            MediaTypes = mediaTypes;
        }
    }

    public class ImageMediaFormat : MediaFormat
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public ResizeMode ResizeMode { get; set; }

        public ImageMediaFormat(int id, string name, DeviceType deviceType, ContentType targetContentType, params MediaType[] mediaTypes) : base(id, name, deviceType, targetContentType, mediaTypes)
        {
        }
    }

    public class VideoMediaFormat : MediaFormat
    {
        public VideoResolution Resolution { get; set; }
        public VideoBitRate VideoBitRate { get; set; }
        public AudioSampleRate AudioSampleRate { get; set; }
        public AudioBitRate AudioBitRate { get; set; }
        public ResizeDirection ResizeDirection { get; set; }

        public VideoMediaFormat(int id, string name, DeviceType deviceType, ContentType targetContentType, params MediaType[] mediaTypes) : base(id, name, deviceType, targetContentType, mediaTypes)
        {
        }

        /// <summary>
        /// The target content type is always MP4 and Video is the only media type; every encoding
        /// setting comes from the arguments. Example: Hd720, a 2500 kbit/s VideoBitRate,
        /// AudioSampleRate.High and AudioBitRate.Medium give 1280x720 video at 2500 kbit/s with
        /// 48000 Hz audio at 128 kbit/s.
        /// </summary>
        public static VideoMediaFormat CreateMp4(int id, string name, DeviceType deviceType, VideoResolution resolution, VideoBitRate videoBitRate,
            AudioSampleRate audioSampleRate, AudioBitRate audioBitRate, ResizeDirection resizeDirection)
        {
            return new VideoMediaFormat(id, name, deviceType, ContentType.VideoMp4, MediaType.Video)
            {
                Resolution = resolution,
                VideoBitRate = videoBitRate,
                AudioSampleRate = audioSampleRate,
                AudioBitRate = audioBitRate,
                ResizeDirection = resizeDirection
            };
        }
    }

    public class VideoResolution
    {
        /// <summary>
        /// Both presets are 16:9: 1280/720 and 1920/1080 each reduce to 16/9.
        /// </summary>
        public static readonly VideoResolution Hd720 = new VideoResolution(1280, 720);
        public static readonly VideoResolution Hd1080 = new VideoResolution(1920, 1080);

        public int Width { get; }
        public int Height { get; }

        public VideoResolution(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>
    /// In kbit/s.
    /// </summary>
    public class VideoBitRate
    {
        public int Value { get; }

        public VideoBitRate(int value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// In Hz.
    /// </summary>
    public class AudioSampleRate
    {
        public static readonly AudioSampleRate High = new AudioSampleRate(48000);

        public int Value { get; }

        public AudioSampleRate(int value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// In kbit/s.
    /// </summary>
    public class AudioBitRate
    {
        public static readonly AudioBitRate Medium = new AudioBitRate(128);

        public int Value { get; }

        public AudioBitRate(int value)
        {
            Value = value;
        }
    }
}
