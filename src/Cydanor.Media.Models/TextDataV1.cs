/*
 * Older text shape with the same contract name "Text", keeping only the value and the language,
 * voice-over and semantic ids under the same element names.
 */
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Text")]
    public class TextDataV1
    {
        [DataMember(EmitDefaultValue = false)]
        public string Value { get; set; }

        [DataMember(Name = "Language")]
        public int LanguageId { get; set; }

        [DataMember(Name = "VoiceOver")]
        public int VoiceOverId { get; set; }


        [DataMember(Name = "Semantic")]
        public int TextSemanticId { get; set; }
    }
}
