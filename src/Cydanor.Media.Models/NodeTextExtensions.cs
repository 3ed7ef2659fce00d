/*
 * Reads and writes a node's text metadata by semantic and language.
 */
using Fluid.Localization;

namespace Cydanor.Media.Models
{
    public static class NodeTextExtensions
    {
        public static string GetString(this Node node, TextSemantic semantic, Language language = null, bool fallback = true, bool raw = false)
        {
            var textMetadata = node.GetMetadata(language, fallback, (TextMetadata m) => m.TextSemantic == semantic);
            if (textMetadata == null)
                return null;

            return raw ? textMetadata.RawValue : textMetadata.Value;
        }

        public static void SetString(this Node node, TextSemantic semantic, Language language, string text)
        {
            // Fallback is off, so only an entry in exactly this language is updated; otherwise a
            // new entry is added. With a null language, the lookup matches the current language,
            // but a new entry stores a null Language.
            var textMetadata = node.GetMetadata(language, false, (TextMetadata m) => m.TextSemantic == semantic);
            if (textMetadata != null)
            {
                // Value and RawValue are kept equal on every write made here.
                textMetadata.Value = text;
                textMetadata.RawValue = text;
            }
            else
            {
                node.Texts.Add(new TextMetadata(node, semantic, null, null, null)
                {
                    Language = language,
                    Value = text,
                    RawValue = text
                });
            }
        }
    }
}
