/*
 * Older relation shape whose three members use the same contract and element names as
 * RelationData, holding only raw ids.
 */
using System;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Relation")]
    public class RelationDataV1
    {
        [DataMember(Name = "Language")]
        public int LanguageId { get; set; }
        [DataMember(Name = "Semantic")]
        public int RelationSemanticId { get; set; }
        [DataMember(Name = "RelatedNode")]
        public Guid? RelatedNodeId { get; set; }
    }
}
