namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a contract for a node metadata.
    /// </summary>
    public interface IMetadata
    {
        /// <summary>
        /// Gets if the metadata has a value (always true for non-localized metadata, but can be false for localized one if the value is not defined for the current targeted culture).
        /// </summary>
        bool HasValue { get; }
    }
}
