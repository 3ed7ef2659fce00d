/*
 * Named color enum entries, each carrying a string value next to its id and name.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class Color : IdObjectEnum<Color>
    {
        public string Value { get; set; }
        public Color(int id, string name, string value) : base(id, name)
        {
            Value = value;
        }
    }
}
