/*
 * Serializable relation from a node to another node, given by a semantic id and a related node id;
 * the resolved RelatedNode is not serialized.
 */
using Fluid;
using Fluid.Localization;
using System;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Relation")]
    public class RelationData : IMetadata, IRelationData
    {
        [DataMember(Name = "Language")]
        public int LanguageId { get; set; }
        [DataMember(Name = "Semantic")]
        public int RelationSemanticId { get; set; }
        [DataMember(Name = "RelatedNode")]
        public Guid? RelatedNodeId { get; set; }

        public NodeData RelatedNode { get; set; }

        public RelationSemantic Semantic => RelationSemantic.TryFromId(RelationSemanticId);
        /// <summary>
        /// Always Neutral, whatever LanguageId holds.
        /// </summary>
        public Language Language => Language.Neutral;
        public bool HasValue => true;
    }
}
