namespace Brimeto.Logging {
    using System;

    /// <summary>
    /// The ILogger handed out by LoggerFactory: the trace level from Log4NetTraceLogger, the other
    /// levels forwarded to the log4net logger.
    /// </summary>
    public class Log4NetLogger : Log4NetTraceLogger, ILogger {
        public Log4NetLogger(Type type) : base(type) { }

        public Log4NetLogger(string type) : base(type) { }

        public bool IsDebugEnabled { get { return Logger.IsDebugEnabled; } }

        public void Debug(Object message) {
            Logger.Debug(message);
        }

        public void DebugFormat(string format, params Object[] args) {
            Logger.DebugFormat(format, args);
        }

        public void Info(Object message) {
            Logger.Info(message);
        }

        public void Error(Object message) {
            Logger.Error(message);
        }

        public void ErrorFormat(string format, params Object[] args) {
            Logger.ErrorFormat(format, args);
        }
    }
}
