using System;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a contract for a relation data.
    /// </summary>
    public interface IRelationData
    {
        /// <summary>
        /// Gets or sets Relation Semantic Id.
        /// </summary>
        int RelationSemanticId { get; set; }
        /// <summary>
        /// Gets or sets Target Node Id (it cannot be the current node).
        /// </summary>
        Guid? RelatedNodeId { get; set; }
    }
}
