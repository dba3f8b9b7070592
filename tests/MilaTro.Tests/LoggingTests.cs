/*
 * Routes the Brimeto logger façade into a log4net MemoryAppender on the repository of Log's
 * assembly. It checks levels, message formatting, attached exceptions and logger names, and that
 * raising the root level hides trace output.
 */
using Brimeto.Logging;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace MilaTro.Tests;

/// <summary>
/// 008's logger façade writes through log4net, the trace level included.
/// </summary>
public class LoggingTests
{
    [Fact]
    public void FacadeWritesThroughLog4NetAtEachLevel()
    {
        var repository = LogManager.GetRepository(typeof(Log).Assembly);
        var appender = new MemoryAppender();
        BasicConfigurator.Configure(repository, appender);
        var root = ((Hierarchy)repository).Root;
        // Level.All is needed for the trace calls to reach the appender.
        root.Level = Level.All;

        Brimeto.Logging.ILogger logger = Log.Instance<LoggingTests>();
        // Asking twice for the same type gives back the same instance.
        Assert.Same(logger, Log.Instance<LoggingTests>());
        Assert.True(logger.IsTraceEnabled);
        logger.TraceFormat("reading {0} from {1}", "RID", "/dev/ttyHSL1");
        logger.Trace("done", new TimeoutException());
        logger.DebugFormat("{0} bytes", 42);
        logger.Error("failed");

        var events = appender.PopAllEvents();
        Assert.Equal(new[] { Level.Trace, Level.Trace, Level.Debug, Level.Error }, events.Select(e => e.Level));
        Assert.Equal("reading RID from /dev/ttyHSL1", events[0].RenderedMessage);
        Assert.IsType<TimeoutException>(events[1].ExceptionObject);
        Assert.Equal(typeof(LoggingTests).FullName, events[0].LoggerName);

        // The existing logger sees the raised root level at once: the trace call is dropped and
        // only the debug message is kept.
        root.Level = Level.Debug;
        Assert.False(logger.IsTraceEnabled);
        logger.TraceFormat("hidden {0}", 1);
        logger.Debug("shown");
        Assert.Equal(new[] { "shown" }, appender.PopAllEvents().Select(e => e.RenderedMessage));
    }
}
