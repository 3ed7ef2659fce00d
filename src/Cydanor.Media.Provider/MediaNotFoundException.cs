/*
 * Signals that a media, or one revision of it, isn't found; Message adds the id and the revision
 * to the given text.
 */
using System;
using System.Text;

namespace Cydanor.Media.Provider
{
    public class MediaNotFoundException : Exception
    {
        public Guid MediaId { get; private set; }
        public int? Revision { get; private set; }

        public override string Message
        {
            get
            {
                var messageBuilder = new StringBuilder();
                // Example: the message "Failed to clone media" with revision 3 reads "Failed to
                // clone media : Media <id> Revision 3 not found". Without a message, base.Message
                // is the framework's default text.
                messageBuilder.AppendFormat("{0} : Media {1}", base.Message, MediaId);
                if (Revision.HasValue)
                    messageBuilder.AppendFormat(" Revision {0}", Revision.Value);
                messageBuilder.Append(" not found");
                return messageBuilder.ToString();
            }
        }

        public MediaNotFoundException(Guid mediaId, int? revision = null, string message = null)
            : base(message)
        {
            MediaId = mediaId;
            Revision = revision;
        }
    }
}
