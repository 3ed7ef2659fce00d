/*
 * Carries one progress report: a message, an optional completion fraction, and whether the report
 * is meant only for debugging.
 */
namespace Cydanor.Media.Loading
{
    public class UpdateProgressInfo
    {
        public string Message { get; set; }

        // Between 0 and 1
        public double? Progress { get; set; }

        public bool DebugOnly { get; set; }

        public UpdateProgressInfo()
        {

        }

        public UpdateProgressInfo(string message, double? progress, bool debugOnly)
        {
            Message = message;
            Progress = progress;
            DebugOnly = debugOnly;
        }
    }
}
