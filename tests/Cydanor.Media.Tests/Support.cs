/*
 * Shared setup for the media tests: a module initializer registers the Custom enum extensions,
 * builds Localization and points GlobalContainer at a small resolver. Env then offers builders for
 * NodeData, TextData, MediaData and Data with neutral defaults, and ListProgress collects progress
 * reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Custom.Media.Common;
using Cydanor.Media.Loading;
using Cydanor.Media.Models;
using Fluid.Common;
using Fluid.Localization;
using Xunit;

// GlobalContainer, the enums' registrations and the current language are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cydanor.Media.Tests
{
    public static class Env
    {
        /// <summary>
        /// Returned for ILocalization; MediaImporter stays null until a test assigns it, and
        /// Resolve hands back whatever it holds then.
        /// </summary>
        public static Localization Localization;
        public static IMediaImporter MediaImporter;

        /// <summary>The registrations the app's bootstrapper makes, before Localization is built.</summary>
        [ModuleInitializer]
        internal static void Setup()
        {
            ObjectEnum<NodeSemantic>.Initialize<CustomNodeSemantic>();
            ObjectEnum<DomainSemantic>.Initialize<CustomDomainSemantic>();
            ObjectEnum<TextSemantic>.Initialize<CustomTextSemantic>();
            ObjectEnum<MediaSemantic>.Initialize<CustomMediaSemantic>();
            ObjectEnum<MediaFormat>.Initialize<CustomMediaFormat>();
            ObjectEnum<Feature>.Initialize<CustomFeature>();
            ObjectEnum<SettingSemantic>.Initialize<CustomSettingSemantic>();
            ObjectEnum<SettingChoice>.Initialize<CustomSettingChoice>();
            ObjectEnum<Language>.Initialize<CustomLanguage>();
            Localization = new Localization();
            // Only the single-instance and dependency delegates are given; the dependency one
            // passes the dependency as the sole constructor argument.
            GlobalContainer.Initialize(Resolve, null, (type, _, dependency) => Activator.CreateInstance(type, dependency), null);
        }

        private static object Resolve(Type type)
        {
            if (type == typeof(ILocalization)) return Localization;
            if (type == typeof(IMediaImporter)) return MediaImporter;
            // Any other type fails at once, so a missing registration shows up as this message.
            throw new InvalidOperationException("Not registered: " + type);
        }

        public static DirectoryInfo TempDir()
        {
            // The "N" format gives 32 hex digits without hyphens, making a unique folder under the
            // system temp path.
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cmt-" + Guid.NewGuid().ToString("N")));
            dir.Create();
            return dir;
        }

        public static NodeData Node(NodeSemantic semantic, NodeData parent = null, float? order = null, Visibility visibility = null, string title = null)
        {
            // Order and parent stay null unless given, and visibility defaults to Public.
            var node = new NodeData { Id = Guid.NewGuid(), ParentId = parent?.Id, Order = order, SemanticId = semantic.Id, SemanticName = semantic.Name, VisibilityId = (visibility ?? Visibility.Public).Id };
            if (title != null)
                node.Texts.Add(Text(TextSemantic.Title, title));
            return node;
        }

        public static TextData Text(TextSemantic semantic, string value, Language language = null)
        {
            return new TextData { TextSemanticId = semantic.Id, TextSemanticName = semantic.Name, Value = value, LanguageId = (language ?? Language.Neutral).Id };
        }

        public static MediaData Media(MediaSemantic semantic, MediaType type, Language language = null, params MediaFormat[] formats)
        {
            // Every media starts at revision 1; with no formats the mask is built from an empty
            // array.
            return new MediaData { Id = Guid.NewGuid(), MediaSemanticId = semantic.Id, MediaTypeId = type.Id, Revision = 1, LanguageId = (language ?? Language.Neutral).Id, AvailableFormatsMask = MediaFormat.MaskFromValues(formats) };
        }

        /// <summary>
        /// The first node becomes the root, so callers list it first.
        /// </summary>
        public static Data Venue(List<NodeData> nodes) => new Data { ApiVersion = 2, RootId = nodes[0].Id, Formats = new List<MediaFormatMetadata>(), Nodes = nodes };
    }

    /// <summary>Records reports on the reporting thread, unlike Progress&lt;T&gt;.</summary>
    public class ListProgress : IProgress<UpdateProgressInfo>
    {
        public readonly List<UpdateProgressInfo> Reports = new List<UpdateProgressInfo>();
        public Action OnReport;
        /// <summary>
        /// The lock guards only the list add; OnReport is called after it is released.
        /// </summary>
        public void Report(UpdateProgressInfo value) { lock (Reports) Reports.Add(value); OnReport?.Invoke(); }
    }
}
