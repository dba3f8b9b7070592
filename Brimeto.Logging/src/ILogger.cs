/*
 * Declares the logging contract: properties that report whether the trace and debug levels are on,
 * and message and format-string methods for the trace, debug, info and error levels. Only the
 * trace level takes an exception argument.
 */
namespace Brimeto.Logging {
    using System;

    /// <summary>
    /// The logger the application obtains from Log.Instance; the members are those its callers use.
    /// </summary>
    public interface ILogger {
        bool IsTraceEnabled { get; }
        bool IsDebugEnabled { get; }

        void Trace(Object message);
        void Trace(Object message, Exception exception);
        void TraceFormat(string format, Object arg0);
        /// <summary>
        /// C# overload resolution prefers the one-, two- and three-argument overloads to this
        /// params form when they fit, so a call with up to three arguments builds no array here.
        /// </summary>
        void TraceFormat(string format, params Object[] args);
        void TraceFormat(string format, Object arg0, Object arg1);
        void TraceFormat(string format, Object arg0, Object arg1, Object arg2);

        void Debug(Object message);
        void DebugFormat(string format, params Object[] args);
        void Info(Object message);
        void Error(Object message);
        void ErrorFormat(string format, params Object[] args);
    }
}
