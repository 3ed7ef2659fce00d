/*
 * Implements every ILogger method with an empty body, throwing away messages, format arguments and
 * exceptions. LoggerManager.GetLogger returns a new instance when no provider has been set and no
 * debugger is attached, so code can log without checking for initialization.
 */
using System;

namespace Fluid.Logging
{
    // Null Object pattern logger
    // In most cases, logging should not influence applications' behavior
    // So that this logger will do nothing.
    public class NullLogger : ILogger
    {
        public void Debug(string message, Exception exception = null)
        {
        }

        /// <summary>
        /// Nothing is formatted here, so a malformed format string or an argument whose ToString
        /// throws raises no error.
        /// </summary>
        public void DebugFormat(string format, params object[] objects)
        {
        }

        public void Info(string message, Exception exception = null)
        {
        }

        public void InfoFormat(string format, params object[] objects)
        {
        }

        public void Warn(string message, Exception exception = null)
        {
        }

        public void WarnFormat(string format, params object[] objects)
        {
        }

        public void Error(string message, Exception exception = null)
        {
        }

        public void ErrorFormat(string format, params object[] objects)
        {
        }

        public void Fatal(string message, Exception exception = null)
        {
        }

        public void FatalFormat(string format, params object[] objects)
        {
        }
    }
}
