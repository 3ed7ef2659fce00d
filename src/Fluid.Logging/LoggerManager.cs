using System;
using System.Diagnostics;

namespace Fluid.Logging
{
    // all loging code use interface `ILogger` write.

    public class LoggerManager
    {
        /// <summary>
        /// Set once at startup; until then every GetLogger call takes the uninitialized path below.
        /// </summary>
        private static Func<ILogger> s_loggerProvider;
        
        // avoid logging frameworks reference in core library by using provider pattern.
        public static void Initialize(Func<ILogger> loggerProvider)
        {
            s_loggerProvider = loggerProvider;
        }

        public static ILogger GetLogger<T>()
        {
            return GetLogger(typeof(T));
        }

        public static ILogger GetLogger(Type type)
        {
            // With a debugger attached a missing Initialize throws so it is noticed; otherwise
            // logging silently does nothing.
            if (s_loggerProvider == null)
            {
                if (Debugger.IsAttached)
                {
                    throw new InvalidOperationException("LoggerManager must be initialized before use!");
                }
                
                // return NullObject instead of throwing
                return new NullLogger(); 
            }

            // The provider is invoked on every call, so each returned logger wraps a fresh
            // provider result.
            return new NamedLoggerDecorator(s_loggerProvider(), type.Name);
        }
    }
}
