using System;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a repository that can be used on any 
    /// </summary>
    public interface IPortableRepository
    {
        /// <summary>
        /// Create a new node.
        /// </summary>
        /// <param name="parent">The parent that will contain this node.</param>
        /// <param name="implicitName">Default Name (will be overriden if a custom name is specified into metadatas or if the name is localized).</param>
        /// <param name="nodeSemantic">Node semantic.</param>
        /// <param name="preCreate">An action executed before the node is created (you're allowed to modify the different properties).</param>
        /// <param name="postCreate">An action executed after the node is created.</param>
        /// <returns>Created node.</returns>
        Node CreateNode(
            Node parent,
            string implicitName,
            NodeSemantic nodeSemantic,
            Guid? nodeId = null,
            Action<INodeInitializationContext, Node> preCreate = null,
            Action<INodeInitializationContext, Node> postCreate = null);
        /// <summary>
        /// Overload of the method above that takes a domain semantic instead of a node semantic;
        /// the other parameters have the same meaning. Passing a bare null as the third argument
        /// cannot choose between the two overloads, so callers must cast it to NodeSemantic or
        /// DomainSemantic for the call to compile.
        /// </summary>
        Node CreateNode(
            Node parent,
            string implicitName,
            DomainSemantic domainSemantic,
            Guid? nodeId = null,
            Action<INodeInitializationContext, Node> preCreate = null,
            Action<INodeInitializationContext, Node> postCreate = null);
    }
}
