namespace Brimeto.Logging {
    using System;

    /// <summary>
    /// Entry point for obtaining loggers; every path ends in LoggerFactory.
    /// </summary>
    public static class Log {
        /// <summary>
        /// Log to Type
        /// </summary>
        public static ILogger Instance(string type) {
            return LogInstance.Instance(type);
        }

        /// <summary>
        /// Log to Type
        /// </summary>
        public static ILogger Instance(Type type) {
            return LogInstance.Instance(type);
        }

        /// <summary>
        /// Obtain an instance or the logger
        /// </summary>
        public static ILogger Instance<T>(this T instance) {
            // The instance itself is not used; only its static type T picks the logger, so a
            // derived object held as a base type logs under the base.
            return LogExtensions<T>.Instance;
        }

        /// <summary>
        /// Log to Type
        /// </summary>
        public static ILogger Instance<T>() {
            // Served from the per-T static cache, so repeated calls return the same logger.
            return LogExtensions<T>.Instance;
        }

        /// <summary>
        /// Implementation
        /// </summary>
        static class LogInstance {
            /// <summary>
            /// Creates a new logger on every call; callers should keep the result.
            /// </summary>
            public static ILogger Instance(Type type) {
                return LoggerFactory.Create(type);
            }

            public static ILogger Instance(string type) {
                return LoggerFactory.Create(type);
            }
        }

        /// <summary>
        /// Extension to obtain the instance of the logger
        /// </summary>
        class LogExtensions {
            private static readonly ILogger _log = LoggerFactory.Create(typeof(Log));

            public static ILogger Instance {
                get { return _log; }
            }
        }

        class LogExtensions<T> {
            /// <summary>
            /// Created once per closed generic type when the type initializes, then shared.
            /// </summary>
            private static readonly ILogger _log = LoggerFactory.Create(typeof(T));

            public static ILogger Instance {
                get { return _log; }
            }
        }
    }
}
