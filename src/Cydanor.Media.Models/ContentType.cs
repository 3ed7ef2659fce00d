/*
 * Defines a fixed set of named content types, each pairing a numeric id and a MIME name with file
 * extensions. The list properties and FromExtension read these static instances back through the
 * inherited All collection to build groupings and extension lookups.
 */
using System.Collections.Generic;
using System.Linq;
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class ContentType : IdObjectEnum<ContentType>
    {
        /// <summary>
        /// Extensions carry no leading dot. One entry may list several, as JPEG and TIFF do.
        /// </summary>
        public string[] Extensions { get; set; }

        public static readonly ContentType ImageGif = new ContentType(0, "image/gif", "gif");
        public static readonly ContentType ImageJpeg = new ContentType(1, "image/jpeg", "jpg", "jpeg");
        public static readonly ContentType ImagePng = new ContentType(2, "image/png", "png");
        public static readonly ContentType ImageTiff = new ContentType(3, "image/tiff", "tif", "tiff");
        public static readonly ContentType ImageSvg = new ContentType(4, "image/svg+xml", "svg");

        public static readonly ContentType VideoMpeg = new ContentType(16, "video/mpeg", "mpg", "mpeg");
        public static readonly ContentType VideoMp4 = new ContentType(17, "video/mp4", "mp4");
        public static readonly ContentType VideoM4v = new ContentType(22, "video/x-m4v", "m4v");
        public static readonly ContentType VideoOgg = new ContentType(18, "video/ogg", "ogv");
        public static readonly ContentType VideoWebM = new ContentType(19, "video/webm", "webm");
        public static readonly ContentType VideoWmv = new ContentType(20, "video/x-ms-wmv", "wmv");
        public static readonly ContentType VideoMov = new ContentType(23, "video/quicktime", "mov");
        public static readonly ContentType VideoFlv = new ContentType(21, "video/x-flv", "flv");
        public static readonly ContentType VideoAvi = new ContentType(24, "video/avi", "avi");

        public static readonly ContentType AudioMp4 = new ContentType(32, "audio/mp4", "m4a");
        public static readonly ContentType AudioMpeg = new ContentType(33, "audio/mpeg", "mp3");
        public static readonly ContentType AudioOgg = new ContentType(34, "audio/ogg", "ogg", "oga");
        public static readonly ContentType AudioWav = new ContentType(35, "audio/wav", "wav");
        public static readonly ContentType AudioMp3 = new ContentType(36, "audio/mp3", "mp3");
        public static readonly ContentType AudioXWav = new ContentType(37, "audio/x-wav", "wav");

        /// <summary>
        /// Builds a new list on each access. It takes every entry whose name starts with "image/"
        /// and removes the vector types, so SVG is left out of this group.
        /// </summary>
        public static List<ContentType> ImageContentTypes => All.Where(x => x.Name.StartsWith("image/")).Except(VectorContentTypes).ToList();
        public static List<ContentType> VectorContentTypes => new List<ContentType>() { ImageSvg };
        public static List<ContentType> VideoContentTypes => All.Where(x => x.Name.StartsWith("video/")).ToList();
        /// <summary>
        /// Only the two MPEG audio entries are listed here. The other audio/ entries are not part
        /// of this group.
        /// </summary>
        public static List<ContentType> AudioContentTypes => new List<ContentType>() { AudioMp3, AudioMpeg };

        /// <summary>
        /// Matching is exact and case-sensitive against the stored extensions. "jpeg" finds
        /// ImageJpeg, while ".jpeg" or "JPEG" matches nothing and returns null. Where two entries
        /// share an extension, as "mp3" and "wav" do, the one that comes first in All is returned.
        /// </summary>
        public static ContentType FromExtension(string extension)
        {
            return All.FirstOrDefault(mt => mt.Extensions.Contains(extension));
        }

        public ContentType(int id, string name, params string[] extensions) : base(id, name)
        {
            Extensions = extensions;
        }
    }
}
