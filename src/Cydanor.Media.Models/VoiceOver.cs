/*
 * Names voice-over kinds; the only instance here is Automatic, with id 0.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class VoiceOver : IdObjectEnum<VoiceOver>
    {
        public static readonly VoiceOver Automatic = new VoiceOver(0, "Automatic");

        public VoiceOver(int id, string name) : base(id, name)
        {
        }
    }
}
