/*
 * Text and media lookups on NodeData by semantic, with the same language and fallback parameters
 * as GetMetadata.
 */
using Fluid.Localization;

namespace Cydanor.Media.Models
{
    public static class NodeDataExtensions
    {
        public static string GetString(this NodeData node, TextSemantic semantic, Language language = null, bool fallback = true)
        {
            // Yields null when no matching text entry is found.
            return node.GetMetadata(language, fallback, (TextData m) => m.TextSemantic == semantic)?.Value;
        }
        public static MediaData GetMedia(this NodeData node, MediaSemantic semantic, Language language = null, bool fallback = true)
        {
            return node.GetMetadata(language, fallback, (MediaData m) => m.MediaSemantic == semantic);
        }
    }
}
