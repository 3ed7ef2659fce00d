/*
 * Routes each ILogger level to the Android Log call of the same level, all under the tag
 * "Renlavel", with Fatal going to Log.Wtf. Message overloads append the exception after a space
 * only when one is given, and format overloads fill placeholders through string.Format.
 */
using System;
using Android.Util;
using Fluid.Logging;

namespace Renlavel.Android.Logic.Loggers
{
    /// <summary>
    /// Writes log lines through Android's Log under one tag.
    /// </summary>
    public class AndroidLogger : ILogger
    {
        private const string Tag = "Renlavel";

        private static string Text(string message, Exception exception) => exception == null ? message : message + " " + exception;

        /// <summary>
        /// With no arguments the format is logged as written and never goes through string.Format,
        /// so a plain message such as "set {x}" is not parsed for placeholders and does not throw
        /// FormatException.
        /// </summary>
        private static string Text(string format, object[] objects) => objects.Length == 0 ? format : string.Format(format, objects);

        public void Debug(string message, Exception exception = null) => Log.Debug(Tag, Text(message, exception));
        public void DebugFormat(string format, params object[] objects) => Log.Debug(Tag, Text(format, objects));

        public void Info(string message, Exception exception = null) => Log.Info(Tag, Text(message, exception));
        public void InfoFormat(string format, params object[] objects) => Log.Info(Tag, Text(format, objects));

        public void Warn(string message, Exception exception = null) => Log.Warn(Tag, Text(message, exception));
        public void WarnFormat(string format, params object[] objects) => Log.Warn(Tag, Text(format, objects));

        public void Error(string message, Exception exception = null) => Log.Error(Tag, Text(message, exception));
        public void ErrorFormat(string format, params object[] objects) => Log.Error(Tag, Text(format, objects));

        public void Fatal(string message, Exception exception = null) => Log.Wtf(Tag, Text(message, exception));
        public void FatalFormat(string format, params object[] objects) => Log.Wtf(Tag, Text(format, objects));
    }
}
