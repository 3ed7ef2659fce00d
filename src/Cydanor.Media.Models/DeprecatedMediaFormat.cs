/*
 * A retired media format that points to its replacement and copies that format's device type,
 * target content type and media types. newFormat must not be null.
 */
namespace Cydanor.Media.Models
{
    public class DeprecatedMediaFormat : MediaFormat
    {
        public MediaFormat NewFormat { get; set; }

        public DeprecatedMediaFormat(int id, string name, MediaFormat newFormat) : base(id, name, newFormat.DeviceType, newFormat.TargetContentType, newFormat.MediaTypes)
        {
            NewFormat = newFormat;
        }
    }
}
