using System;

namespace Cydanor.Media.Loading
{
    /// <summary>
    /// A data file that could not be read or built into view models.
    /// </summary>
    public class ModelException : Exception
    {
        public ModelException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
