using System;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a contract for media data.
    /// </summary>
    public interface IMediaData : ILocalizedMetadata
    {
        /// <summary>
        /// Gets Media Id.
        /// </summary>
        Guid Id { get; }
        /// <summary>
        /// Gets Media Type Id.
        /// </summary>
        int MediaTypeId { get; }
        /// <summary>
        /// Gets Content Type Name.
        /// </summary>
        string ContentTypeName { get; }
        /// <summary>
        /// Gets File Size.
        /// </summary>
        long FileSize { get; }
        /// <summary>
        /// Gets Total Size.
        /// </summary>
        long TotalSize { get; }
        /// <summary>
        /// Gets Available Formats Mask.
        /// </summary>
        long AvailableFormatsMask { get; }
        /// <summary>
        /// Gets Revision.
        /// </summary>
        int Revision { get; }
        /// <summary>
        /// Gets Semantic Id.
        /// </summary>
        int MediaSemanticId { get; }
        /// <summary>
        /// Gets Semantic Name.
        /// </summary>
        string MediaSemanticName { get; }
    }
}
