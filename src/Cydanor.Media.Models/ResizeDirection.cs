namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a enumeration of resize direction.
    /// </summary>
    public enum ResizeDirection
    {
        /// <summary>
        /// Both.
        /// </summary>
        Both = 0,
        /// <summary>
        /// Down Only.
        /// </summary>
        DownOnly = 1,
        /// <summary>
        /// Up Only.
        /// </summary>
        UpOnly = 2,
        /// <summary>
        /// As the input.
        /// </summary>
        Input = 3,
    }
}
