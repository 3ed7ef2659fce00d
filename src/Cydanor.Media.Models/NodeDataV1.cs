/*
 * Older node shape with the same contract name "Node". It writes parent, semantic, features and
 * default media semantic under the short names "Parent", "Semantic", "Features" and
 * "DefaultMediaSemantic" instead of the property names NodeData uses. It stores an IsVisible flag
 * beside the visibility id and has no settings list. Order is written even when null because it
 * lacks EmitDefaultValue = false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Node")]
    public class NodeDataV1
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember(Name = "Parent", EmitDefaultValue = false)]
        public Guid? ParentId { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string ShortName { get; set; }
        [DataMember]
        public bool IsVisible { get; set; }
        [DataMember(Name = "Visibility")]
        public int VisibilityId { get; set; }
        [DataMember]
        public float? Order { get; set; }
        [DataMember(Name = "Semantic")]
        public int SemanticId { get; set; }


        [DataMember(Order = 0)]
        public List<TextDataV1> Texts { get; set; }
        [DataMember(Order = 1)]
        public List<MediaDataV1> Medias { get; set; }
        [DataMember(Order = 2)]
        public List<RelationDataV1> Relations { get; set; }

        [DataMember(Name = "Features")]
        public long FeaturesMask { get; set; }
        [DataMember(Name = "DefaultMediaSemantic")]
        public int DefaultMediaSemanticId { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime? Date { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime? EndDate { get; set; }
    }
}
