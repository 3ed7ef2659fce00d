/*
 * Wraps another ILogger and forwards each call at the same level, adding a name and a colon in
 * front of the message or format string, while exceptions and arguments pass through unchanged.
 * LoggerManager builds one of these on each GetLogger call, giving it the requested type's Name
 * and the logger that the registered provider returns.
 */
using System;

namespace Fluid.Logging
{
    // Pefix logger instance with type name (usually class name)
    public class NamedLoggerDecorator : ILogger
    {
        /// <summary>
        /// Inner logger that receives every call; the constructor stores it without a check, so a
        /// null here fails with NullReferenceException at the first log call.
        /// </summary>
        private readonly ILogger _logger;
        private readonly string _name;

        public NamedLoggerDecorator(ILogger logger, string name)
        {
            _logger = logger;
            _name = name;
        }

        /// <summary>
        /// Example: name "Parser" and message "done" give "Parser: done"; a null message gives
        /// "Parser: " because string concatenation treats null as empty.
        /// </summary>
        private string PrefixWithName(string message)
        {
            return _name + ": " + message;
        }

        public void Debug(string message, Exception exception = null)
        {
            _logger.Debug(PrefixWithName(message), exception);
        }

        public void DebugFormat(string format, params object[] objects)
        {
            // Only the format string gets the prefix; the same objects array is handed on as is.
            _logger.DebugFormat(PrefixWithName(format), objects);
        }

        public void Info(string message, Exception exception = null)
        {
            _logger.Info(PrefixWithName(message), exception);
        }

        public void InfoFormat(string format, params object[] objects)
        {
            _logger.InfoFormat(PrefixWithName(format), objects);
        }

        public void Warn(string message, Exception exception = null)
        {
            _logger.Warn(PrefixWithName(message), exception);
        }

        public void WarnFormat(string format, params object[] objects)
        {
            _logger.WarnFormat(PrefixWithName(format), objects);
        }

        public void Error(string message, Exception exception = null)
        {
            _logger.Error(PrefixWithName(message), exception);
        }

        public void ErrorFormat(string format, params object[] objects)
        {
            _logger.ErrorFormat(PrefixWithName(format), objects);
        }

        public void Fatal(string message, Exception exception = null)
        {
            _logger.Fatal(PrefixWithName(message), exception);
        }

        public void FatalFormat(string format, params object[] objects)
        {
            _logger.FatalFormat(PrefixWithName(format), objects);
        }
    }
}
