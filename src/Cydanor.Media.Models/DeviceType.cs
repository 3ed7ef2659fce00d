/*
 * Named device categories (Any, Server, Compact and Regular) built as id/name enum instances,
 * which media formats carry to state the device they target.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class DeviceType : IdObjectEnum<DeviceType>
    {
        public static readonly DeviceType Any = new DeviceType(0, "Any");
        public static readonly DeviceType Server = new DeviceType(1, "Server");
        public static readonly DeviceType Compact = new DeviceType(1, "Compact");
        public static readonly DeviceType Regular = new DeviceType(2, "Regular");

        public DeviceType(int id, string name) : base(id, name)
        {
        }
    }
}
