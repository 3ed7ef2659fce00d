using System;

namespace Cydanor.Media.Loading
{
    /// <summary>
    /// The media server refused the login.
    /// </summary>
    public class MediaServerAccessException : Exception
    {
        public MediaServerAccessException(string message) : base(message)
        {
        }
    }
}
