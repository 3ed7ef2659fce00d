namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a contract for media format.
    /// </summary>
    public interface IMediaFormat
    {
        /// <summary>
        /// Gets Id.
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Gets Name.
        /// </summary>
        string Name { get; }
    }
}
