using Fluid.Common;

namespace Cydanor.Media.Models
{
    public enum TextFormat
    {
        Plain = 0,
        Html = 1,
    }

    /// <summary>
    /// The kind of a text; the flags say how an editor offers it and how the app shows it.
    /// </summary>
    public class TextSemantic : IdObjectEnum<TextSemantic>
    {
        public static readonly TextSemantic Title = new TextSemantic(1, "Title");
        public static readonly TextSemantic Subtitle = new TextSemantic(2, "Subtitle");
        public static readonly TextSemantic Description = new TextSemantic(3, "Description");
        /// <summary>
        /// Stored as "latitude,longitude" in invariant culture.
        /// </summary>
        public static readonly TextSemantic Geolocation = new TextSemantic(4, "Geolocation") { IsForDisplay = false };

        public TextFormat Format { get; set; }
        public bool IsVoiceOverGenerationEnabled { get; set; }
        public bool IsLong { get; set; }
        public bool AllowAlignment { get; set; }
        public bool AllowHyperlinks { get; set; }
        public bool IsForDisplay { get; set; } = true;
        public int? MaxLength { get; set; }
        public bool IsAdminOnly { get; set; }
        /// <summary>
        /// A node without this text shows its parent's.
        /// </summary>
        public bool IsInheritable { get; set; }

        public TextSemantic(int id, string name) : base(id, name)
        {
        }
    }
}
