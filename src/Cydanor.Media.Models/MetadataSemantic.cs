/*
 * Names the kinds of metadata, ids 0 to 5, from the default kind through client, media, text,
 * setting and relation. Beyond these instances the class only passes id and name on to its base
 * type.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class MetadataSemantic : IdObjectEnum<MetadataSemantic>
    {
        public static readonly MetadataSemantic Default = new MetadataSemantic(0, "Default");
        public static readonly MetadataSemantic Client = new MetadataSemantic(1, "Client");
        public static readonly MetadataSemantic Media = new MetadataSemantic(2, "Media");
        public static readonly MetadataSemantic Text = new MetadataSemantic(3, "Text");
        public static readonly MetadataSemantic Setting = new MetadataSemantic(4, "Setting");
        public static readonly MetadataSemantic Relation = new MetadataSemantic(5, "Relation");

        public MetadataSemantic(int id, string name) : base(id, name)
        {
        }
    }
}
