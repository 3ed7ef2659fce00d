/*
 * Stored text metadata of a node, holding the display value, a raw value, a voice-over value, a
 * text semantic and a voice-over mode. The node constructor sets the semantic, both values, the
 * default voice-over and the language, which falls back to Neutral.
 */
using Fluid;
using Fluid.Common;
using Fluid.Localization;
using System.Diagnostics;

namespace Cydanor.Media.Models
{
    [DebuggerDisplay("Semantic = {TextSemantic.Name}, Value = {Value}")]
    public class TextMetadata : Metadata, ITextData, ILocalizedMetadata
    {
        public static readonly VoiceOver DefaultVoiceOver = VoiceOver.Automatic;

        public string Value { get; set; }

        public string RawValue { get; set; }
        public string VoiceOverValue { get; set; }
        
        /// <summary>
        /// Checks only Value with string.IsNullOrWhiteSpace, so null, "" or "  " give false even
        /// when RawValue is set.
        /// </summary>
        public override bool HasValue => !string.IsNullOrWhiteSpace(Value);

        public TextSemantic TextSemantic
        {
            get => TextSemantic.TryFromId(TextSemanticId);
            set => TextSemanticId = value.Id;
        }
        public int TextSemanticId { get; set; }

        public VoiceOver VoiceOver
        {
            get => VoiceOver.FromId(VoiceOverId);
            set => VoiceOverId = value.Id;
        }
        public int VoiceOverId { get; set; }

        public string TextSemanticName => TextSemantic.Name;
        public string LanguageCode => Language.TwoLetterIsoName;

        public TextMetadata()
        {
        }

        public TextMetadata(Node node, TextSemantic semantic, string rawText = null, string text = null, Language language = null) : base(node, MetadataSemantic.Text, node.ClientId)
        {
            TextSemantic = semantic;
            RawValue = rawText;
            Value = text;
            VoiceOver = DefaultVoiceOver;

            Language = language ?? Language.Neutral;
        }

        /// <summary>
        /// Goes through the node constructor, so Node must be loaded. The copy gets a new Id and
        /// new timestamps and takes its ClientId from Node.ClientId. VoiceOverId is copied after
        /// the constructor has set the default.
        /// </summary>
        public TextMetadata Clone() => new TextMetadata(Node, TextSemantic, RawValue, Value, Language)
        {
            VoiceOverId = VoiceOverId
        };
    }
}
