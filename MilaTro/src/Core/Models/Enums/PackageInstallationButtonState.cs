/*
 * Names the two states of the package install button: install and finish.
 */
namespace MilaTro.Core.Models.Enums
{
    public enum PackageInstallationButtonState
    {
        INSTALL,
        FINISH
    }
}
