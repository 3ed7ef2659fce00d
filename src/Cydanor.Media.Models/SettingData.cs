/*
 * Serializable setting entry of a node, holding a string value and a setting semantic id and name.
 */
using Fluid;
using Fluid.Common;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Setting")]
    [DebuggerDisplay("SettingData (Value: {Value})")]
    public class SettingData : IMetadata, ISettingData
    {
        [DataMember(EmitDefaultValue = false)]
        public string Value { get; set; }

        [DataMember(Name = "Semantic")]
        public int SettingSemanticId { get; set; }
        [DataMember(Name = "SemanticName")]
        public string SettingSemanticName { get; set; }

        public SettingSemantic SettingSemantic => SettingSemantic.TryFromId(SettingSemanticId);
        /// <summary>
        /// Derived from Value, unlike MediaData and RelationData, whose HasValue is always true.
        /// </summary>
        public bool HasValue => !Value.IsNullOrWhiteSpace();
    }
}
