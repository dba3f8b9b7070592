/*
 * Builds a new Log4NetLogger on every call, keyed by type or by name; no instance is cached here.
 */
namespace Brimeto.Logging {
    using System;

    /// <summary>
    /// Creates a factory
    /// </summary>
    public static class LoggerFactory {
        public static ILogger Create(Type type) {
            return new Log4NetLogger(type);
        }

        public static ILogger Create(string type) {
            return new Log4NetLogger(type);
        }
    }
}
