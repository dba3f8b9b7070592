/*
 * Exposes read-only path and name settings for logs, the application directory and temporary
 * downloads.
 */
namespace MilaTro.Core.Application
{
    public interface IApplicationPaths
    {
        string LogDirectoryAbsolutePath { get; }
        string ApplicationDirectoryName { get; }
        string LogFileName { get; }
        string RentaDexLogDirectoryAbsolutePath { get; }
        string TempDownloadsAbsolutePath { get; }
    }
}
