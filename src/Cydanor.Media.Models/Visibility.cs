/*
 * Lists the visibility states, ids 0 to 3; NodeSemantic starts new nodes of every kind as Public
 * unless that kind sets another.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class Visibility : IdObjectEnum<Visibility>
    {
        public static readonly Visibility Public = new Visibility(0, "Public");
        public static readonly Visibility Private = new Visibility(1, "Private");
        public static readonly Visibility Discoverable = new Visibility(2, "Discoverable");
        public static readonly Visibility Discovered = new Visibility(3, "Discovered");

        public Visibility(int id, string name) : base(id, name)
        {
        }
    }
}
