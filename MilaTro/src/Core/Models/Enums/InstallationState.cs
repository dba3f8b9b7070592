/*
 * Six install states an entry can hold, including downgrade and interrupted installs.
 */
namespace MilaTro.Core.Models.Enums
{
    public enum InstallationState
    {
        NONE,
        OUTOF_DATE,
        UPTO_DATE,
        DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED,
        JUST_INSTALLED,
        INSTALLATION_INTERRUPTED
    }
}
