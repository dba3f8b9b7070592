/*
 * Resolves a log4net logger by type or by name when constructed and keeps it for subclasses; a
 * null lookup aborts construction.
 */
namespace Brimeto.Logging {
    using log4net;
    using System;

    public abstract class Log4NetLoggerBase {
        /// <summary>
        /// Set only in the constructors below; subclasses read it.
        /// </summary>
        protected ILog Logger { get; private set; }

        protected Log4NetLoggerBase(Type type) {
            Logger = log4net.LogManager.GetLogger(type);

            if (Logger == null) {
                throw new ArgumentNullException();
            }
        }

        protected Log4NetLoggerBase(string type) {
            Logger = log4net.LogManager.GetLogger(type);

            if (Logger == null) {
                throw new ArgumentNullException();
            }
        }
    }
}
