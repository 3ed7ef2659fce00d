namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a context allowing to customize a node initialization (for example, its optional template).
    /// </summary>
    public interface INodeInitializationContext
    {
        /// <summary>
        /// Gets the portable repository.
        /// </summary>
        IPortableRepository Repository { get; }
    }
}
