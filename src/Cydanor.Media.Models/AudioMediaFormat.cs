/*
 * An audio media format that passes every argument unchanged to the MediaFormat base.
 */
namespace Cydanor.Media.Models
{
    public class AudioMediaFormat : MediaFormat
    {
        public AudioMediaFormat(int id, string name, DeviceType deviceType, ContentType targetContentType, params MediaType[] mediaTypes) : base(id, name, deviceType, targetContentType, mediaTypes)
        {
        }
    }
}
