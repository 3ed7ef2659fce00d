/*
 * Stored relation metadata of a node, extending Metadata with a relation semantic, a related node
 * id and its navigation; the node constructor takes the client id from the owning node.
 */
using Fluid;
using System;

namespace Cydanor.Media.Models
{
    public class RelationMetadata : Metadata, IRelationData
    {
        public RelationSemantic RelationSemantic
        {
            get => RelationSemantic.FromId(RelationSemanticId);
            set => RelationSemanticId = value.Id;
        }
        public int RelationSemanticId { get; set; }

        public Guid? RelatedNodeId { get; set; }
        public virtual Node RelatedNode { get; set; }

        public RelationMetadata()
        {
        }

        public RelationMetadata(Node node) : base(node, MetadataSemantic.Relation, node.ClientId)
        {
        }
    }
}
