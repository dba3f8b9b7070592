/*
 * Declares a single member that implementations use to configure application logging.
 */
namespace MilaTro.Core.Application
{
    public interface IApplicationLogger
    {
        void ConfigureLogging();
    }
}
