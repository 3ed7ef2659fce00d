/*
 * String constants for role names on a StringEnum base, each equal to its own identifier through
 * nameof.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class Role : StringEnum<Role>
    {
        public const string Admin = nameof(Admin);
        public const string Client = nameof(Client);
        public const string Device = nameof(Device);
        public const string Contributor = nameof(Contributor);
    }
}
