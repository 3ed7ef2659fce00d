/*
 * Defines the roles a media can play on a node. Each role limits which media types may be attached
 * and lists the formats to produce from it. By default a role accepts image, video and audio and
 * yields the original plus a 32x32 thumbnail. The voice-over roles narrow this to audio and the
 * original only.
 */
using System.Linq;
using Fluid.Common;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// The role of a media on a node, with the media types it accepts and the formats made of it.
    /// </summary>
    public class MediaSemantic : IdObjectEnum<MediaSemantic>
    {
        public static readonly MediaSemantic Logo = new MediaSemantic(0, "Logo") { AllowedMediaTypes = new[] { MediaType.Image } };
        public static readonly MediaSemantic AutomaticVoiceOver = new MediaSemantic(1, "AutomaticVoiceOver") { AllowedMediaTypes = new[] { MediaType.Audio }, Formats = new[] { MediaFormat.Original } };
        public static readonly MediaSemantic CustomVoiceOver = new MediaSemantic(2, "CustomVoiceOver") { AllowedMediaTypes = new[] { MediaType.Audio }, Formats = new[] { MediaFormat.Original } };

        public MediaFormat[] Formats { get; set; } = { MediaFormat.Original, MediaFormat.Thumb32x32 };
        public MediaType[] AllowedMediaTypes { get; set; } = { MediaType.Image, MediaType.Video, MediaType.Audio };
        public bool AdminOnly { get; set; }

        public MediaSemantic(int id, string name) : base(id, name)
        {
        }

        /// <summary>
        /// Builds a new array with the extra formats after the current ones; duplicates stay, so
        /// adding Original again lists it twice.
        /// </summary>
        public void AddFormats(params MediaFormat[] formats)
        {
            Formats = Formats.Concat(formats).ToArray();
        }

        /// <summary>
        /// Replaces the whole list with the array as passed, without copying it.
        /// </summary>
        public void SetFormats(params MediaFormat[] formats)
        {
            Formats = formats;
        }
    }
}
