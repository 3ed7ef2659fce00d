using System;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a contract for basic properties of a node.
    /// </summary>
    public interface INodeCommon
    {
        /// <summary>
        /// Gets Node Id.
        /// </summary>
        Guid Id { get; }
        /// <summary>
        /// Gets Identifier.
        /// </summary>
        string Identifier { get; }
        /// <summary>
        /// Gets Parent Id.
        /// </summary>
        Guid? ParentId { get; }
        /// <summary>
        /// Gets Name.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets Visibility Id.
        /// </summary>
        int VisibilityId { get; }
        /// <summary>
        /// Gets Order.
        /// </summary>
        float? Order { get; }
        /// <summary>
        /// Gets Semantic Id.
        /// </summary>
        int SemanticId { get; }
        /// <summary>
        /// Gets Semantic Name.
        /// </summary>
        string SemanticName { get; }
        /// <summary>
        /// Gets Default Media Semantic Id.
        /// </summary>
        int DefaultMediaSemanticId { get; }
        /// <summary>
        /// Gets Domain Semantic Name.
        /// </summary>
        string DomainSemanticName { get; }
        /// <summary>
        /// Gets Date.
        /// </summary>
        DateTime? Date { get; }
        /// <summary>
        /// Gets End Date.
        /// </summary>
        DateTime? EndDate { get; }
    }
}
