using Fluid.Common;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// A client platform; its Name is sent to the server with data requests.
    /// </summary>
    public class Platform : IdObjectEnum<Platform>
    {
        public Platform(int id, string name) : base(id, name)
        {
        }
    }
}
