/*
 * RecordingLogger stores each logging call as a "Level message" line. The tests hand a factory
 * that returns it to LoggerManager.Initialize, then check the text that named loggers pass on and
 * how often the factory is called. Because LoggerManager holds static state, the first test resets
 * it in a finally block, and the second test sets it to null before checking the logger that comes
 * back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Fluid.Logging;
using Xunit;

namespace Fluid.Tests
{
    /// <summary>
    /// Plain methods append the exception's Message with no separator, and a null exception adds
    /// nothing. Format methods pass their arguments to string.Format.
    /// </summary>
    public class RecordingLogger : ILogger
    {
        public readonly List<string> Lines = new List<string>();
        /// <summary>
        /// The lock keeps the list intact if loggers are called from several threads at once.
        /// </summary>
        private void Add(string line) { lock (Lines) Lines.Add(line); }
        public void Debug(string message, Exception exception = null) => Add("Debug " + message + exception?.Message);
        public void DebugFormat(string format, params object[] objects) => Add("Debug " + string.Format(format, objects));
        public void Info(string message, Exception exception = null) => Add("Info " + message + exception?.Message);
        public void InfoFormat(string format, params object[] objects) => Add("Info " + string.Format(format, objects));
        public void Warn(string message, Exception exception = null) => Add("Warn " + message + exception?.Message);
        public void WarnFormat(string format, params object[] objects) => Add("Warn " + string.Format(format, objects));
        public void Error(string message, Exception exception = null) => Add("Error " + message + exception?.Message);
        public void ErrorFormat(string format, params object[] objects) => Add("Error " + string.Format(format, objects));
        public void Fatal(string message, Exception exception = null) => Add("Fatal " + message + exception?.Message);
        public void FatalFormat(string format, params object[] objects) => Add("Fatal " + string.Format(format, objects));
    }

    public class LoggingTests
    {
        [Fact]
        public void Named_logger_prefixes_every_level_with_the_type_name()
        {
            var recorder = new RecordingLogger();
            var provided = 0;
            // The counter shows how many times the manager asks the factory for a logger.
            LoggerManager.Initialize(() => { provided++; return recorder; });
            try
            {
                var log = LoggerManager.GetLogger<LoggingTests>();
                log.Debug("d");
                log.InfoFormat("i {0}", 1);
                log.Warn("w", new Exception("!"));
                log.ErrorFormat("e {0}{1}", "a", "b");
                log.Fatal("f");
                LoggerManager.GetLogger(typeof(Uri)).Info("u");
                // Warn("w", new Exception("!")) becomes "Warn LoggingTests: w!": the named logger
                // inserts "LoggingTests: " and the recorder appends the exception message.
                Assert.Equal(new[] { "Debug LoggingTests: d", "Info LoggingTests: i 1", "Warn LoggingTests: w!", "Error LoggingTests: e ab",
                    "Fatal LoggingTests: f", "Info Uri: u" }, recorder.Lines);
                // There are two GetLogger calls and the count is two, so logging through a logger
                // does not call the factory again.
                Assert.Equal(2, provided);
            }
            finally
            {
                // Resetting here stops the recorder from leaking into other tests through the
                // static manager.
                LoggerManager.Initialize(null);
            }
        }

        [Fact]
        public void Uninitialized_manager_hands_out_a_logger_that_ignores_everything()
        {
            if (Debugger.IsAttached) return;
            LoggerManager.Initialize(null);
            var log = LoggerManager.GetLogger<LoggingTests>();
            Assert.IsType<NullLogger>(log);
            // string.Format would throw on a null format, so this call passing shows that
            // NullLogger ignores its arguments.
            log.ErrorFormat(null, null);
        }
    }
}
