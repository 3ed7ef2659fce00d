namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a contract for a text data.
    /// </summary>
    public interface ITextData : ILocalizedMetadata
    {
        /// <summary>
        /// Gets a local version of the value if exist, otherwise the value of the parent of its parent will return.
        /// </summary>
        string Value { get; }
        /// <summary>
        /// Gets Voice Over Id.
        /// </summary>
        int VoiceOverId { get; }
        /// <summary>
        /// Gets Semantic Id.
        /// </summary>
        int TextSemanticId { get; }
        /// <summary>
        /// Gets Semantic Name.
        /// </summary>
        string TextSemanticName { get; }
    }
}
