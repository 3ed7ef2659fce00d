/*
 * Enumerates the three media kinds, image, video and audio, with ids starting at 1; formats and
 * media semantics use them to say what they accept.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class MediaType : IdObjectEnum<MediaType>
    {
        public static readonly MediaType Image = new MediaType(1, "Image");
        public static readonly MediaType Video = new MediaType(2, "Video");
        public static readonly MediaType Audio = new MediaType(3, "Audio");

        public MediaType(int id, string name) : base(id, name)
        {
        }
    }
}
