/*
 * Serializable text entry of a node carrying a value, a language id and code, a voice-over id and
 * a text semantic id and name, with the typed semantic and language resolved on read.
 */
using Fluid.Common;
using Fluid.Localization;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Text")]
    [DebuggerDisplay("TextData (Value: {Value})")]
    public class TextData : IMetadata, ITextData, ILocalizedMetadata
    {
        [DataMember(EmitDefaultValue = false)]
        public string Value { get; set; }

        [DataMember(Name = "Language")]
        public int LanguageId { get; set; }
        [DataMember(Name = "LanguageCode")]
        public string LanguageCode { get; set; }

        [DataMember(Name = "VoiceOver")]
        public int VoiceOverId { get; set; }

        [DataMember(Name = "Semantic")]
        public int TextSemanticId { get; set; }
        [DataMember(Name = "SemanticName")]
        public string TextSemanticName { get; set; }
        /// <summary>
        /// Not a data member, so it stays out of the wire format.
        /// </summary>
        public Guid? ClientId { get; set; }

        public TextSemantic TextSemantic => TextSemantic.TryFromId(TextSemanticId);
        public Language Language => Language.TryFromId(LanguageId);
        /// <summary>
        /// Derived from Value, so an entry can exist while reporting no value.
        /// </summary>
        public bool HasValue => !Value.IsNullOrWhiteSpace();
    }
}
