namespace Brimeto.Logging {
    using System;
    using System.Globalization;
    using log4net;
    using log4net.Core;
    using log4net.Util;

    /// <summary>
    /// The trace members that log4net 2.x offered on ILog and 3.x dropped, written over its Trace
    /// level, so that Log4NetTraceLogger calls them as before.
    /// </summary>
    internal static class Log4NetTraceExtensions {
        extension(ILog log) {
            public bool IsTraceEnabled => log.Logger.IsEnabledFor(Level.Trace);

            public void Trace(Object message, Exception exception = null) {
                log.Logger.Log(typeof(Log4NetTraceLogger), Level.Trace, message, exception);
            }

            public void TraceFormat(string format, params Object[] args) {
                log.TraceFormat(CultureInfo.InvariantCulture, format, args);
            }

            public void TraceFormat(IFormatProvider provider, string format, params Object[] args) {
                if (log.IsTraceEnabled) {
                    log.Trace(new SystemStringFormat(provider, format, args));
                }
            }
        }
    }
}
