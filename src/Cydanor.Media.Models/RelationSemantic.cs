/*
 * Names the kinds of relation; the only instance defined here is Tag, with id 1.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class RelationSemantic : IdObjectEnum<RelationSemantic>
    {
        public static readonly RelationSemantic Tag = new RelationSemantic(1, "Tag");

        public RelationSemantic(int id, string name) : base(id, name)
        {
        }
    }
}
