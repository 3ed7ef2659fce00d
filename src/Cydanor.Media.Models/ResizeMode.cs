namespace Cydanor.Media.Models
{
    /// <summary>
    /// Represents a enumeration of resize mode.
    /// </summary>
    public enum ResizeMode
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Scales to fill.
        /// </summary>
        ScaleToFill = 1,
        /// <summary>
        /// Scales to fit.
        /// </summary>
        ScaleToFit = 2,
        /// <summary>
        /// Covers the box and crops the overflow.
        /// </summary>
        OutBox = 3,
        /// <summary>
        /// Stretches to the box.
        /// </summary>
        Fill = 4,
    }
}
