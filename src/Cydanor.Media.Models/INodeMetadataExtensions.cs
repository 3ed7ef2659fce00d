/*
 * Finds a node's localized metadata entry of a given type that satisfies a predicate. It prefers
 * the requested language and, when fallback is allowed, settles for other entries.
 */
using System;
using System.Linq;
using Fluid.Common;
using Fluid.Localization;

namespace Cydanor.Media.Models
{
    public static class INodeMetadataExtensions
    {
        /// <summary>
        /// Shorthand that uses the current language with fallback enabled.
        /// </summary>
        public static T GetMetadata<T>(this INode node, Predicate<T> predicate) where T : ILocalizedMetadata
        {
            return node.GetMetadata(null, true, predicate);
        }

        public static T GetMetadata<T>(this INode node, Language language, bool fallback, Predicate<T> predicate) where T : ILocalizedMetadata
        {
            var localization = GlobalContainer.GetInstance<ILocalization>();
            // A null language means the current language of the localization service taken from
            // the global container.
            language = language ?? localization.CurrentLanguage;

            var metadatas = node.Metadatas.OfType<T>().Where(m => predicate(m)).ToList();

            // An entry in the requested language that has no value is skipped. With fallback off,
            // the result is this match or null.
            var matchingMetadata = metadatas.FirstOrDefault(m => m.Language == language && m.HasValue);
            if (matchingMetadata != null || !fallback)
                return matchingMetadata;

            // Fallback order: exact language, then entries without a language (a null Language, not
            // Language.Neutral), then any language with a value.
            var globalMetadata = metadatas.FirstOrDefault(m => m.Language == null && m.HasValue);
            if (globalMetadata != null)
                return globalMetadata;

            return metadatas.FirstOrDefault(m => m.HasValue);
        }
    }
}
