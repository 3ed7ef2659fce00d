using System.Collections.Generic;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a contract for a node.
    /// </summary>
    public interface INode
    {
        /// <summary>
        /// Gets metadatas.
        /// </summary>
        List<IMetadata> Metadatas { get; }
    }
}
