namespace Brimeto.Logging {
    using System;

    /// <summary>
    /// Wrapper around a Log4Net logger
    /// </summary>
    public class Log4NetTraceLogger : Log4NetLoggerBase {
        /// <summary>
        /// IsTraceEnabled
        /// </summary>
        public bool IsTraceEnabled { get { return Logger.IsTraceEnabled; } }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="type"></param>
        public Log4NetTraceLogger(Type type) : base(type) { }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="type"></param>
        public Log4NetTraceLogger(string type) : base(type) { }

        /// <summary>
        /// Log the message and exception at the TRACE level.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public void Trace(Object message, Exception exception) {
            // Forwards unchanged, so the configured log4net level filters the message, not this
            // wrapper.
            Logger.Trace(message, exception);
        }

        /// <summary>
        /// Log the message at the TRACE level.
        /// </summary>
        /// <param name="message"></param>
        public void Trace(Object message) {
            // Forwards unchanged; the message is passed through as an object, without formatting
            // here.
            Logger.Trace(message);
        }

        /// <summary>
        /// Log a formatted string with one replacment parameter at the TRACE level.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="arg0"></param>
        public void TraceFormat(string format, Object arg0) {
            // The single-argument overload keeps one-value calls from allocating a params array.
            Logger.TraceFormat(format, arg0);
        }

        /// <summary>
        /// Log a formatted message string with the TRACE level.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void TraceFormat(string format, params Object[] args) {
            // An empty args array is passed through as given.
            Logger.TraceFormat(format, args);
        }

        /// <summary>
        /// Log a formatted message string with the TRACE level.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void TraceFormat(IFormatProvider provider, string format, params Object[] args) {
            // Provider lets the caller choose culture rules for numbers and dates in the formatted
            // text.
            Logger.TraceFormat(provider, format, args);
        }

        /// <summary>
        /// Log a formatted message string with the TRACE level.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="arg0"></param>
        /// <param name="arg1"></param>
        public void TraceFormat(string format, Object arg0, Object arg1) {
            // Fixed two-argument overload avoids building an array for the common case.
            Logger.TraceFormat(format, arg0, arg1);
        }

        /// <summary>
        /// Log a formatted message string with the TRACE level.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="arg0"></param>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        public void TraceFormat(string format, Object arg0, Object arg1, Object arg2) {
            // Three arguments is the largest fixed overload; more go through the params version.
            Logger.TraceFormat(format, arg0, arg1, arg2);
        }
    }
}
