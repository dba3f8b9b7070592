/*
 * Names the three ways a download can end: success, cancellation or error.
 */
namespace MilaTro.Core.Models.Enums
{
    public enum DownloadCompletionResult
    {
        DOWNLOAD_SUCCESSFUL,
        DOWNLOAD_CANCELLED,
        DOWNLOAD_ERROR
    }
}
