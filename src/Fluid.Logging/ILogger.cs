/*
 * Declares five severity levels, from Debug to Fatal, each with a plain-message method that takes
 * an optional exception and a Format method that takes a format string plus arguments, so callers
 * can log without referencing any concrete logging library.
 */
using System;

namespace Fluid.Logging
{
    // Logger Interface decouple the dependencies on specific logging solutions.
    // define minimal methods to log.
    public interface ILogger
    {
        void Debug(string message, Exception exception = null);
        void DebugFormat(string format, params object[] objects);

        void Info(string message, Exception exception = null);
        void InfoFormat(string format, params object[] objects);

        void Warn(string message, Exception exception = null);
        void WarnFormat(string format, params object[] objects);

        void Error(string message, Exception exception = null);
        void ErrorFormat(string format, params object[] objects);

        void Fatal(string message, Exception exception = null);
        void FatalFormat(string format, params object[] objects);
    }
}
