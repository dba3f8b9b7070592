/*
 * Names three license relinquish button states: sign in, relinquish and finish.
 */
namespace MilaTro.Core.Models.Enums
{
    public enum RelinquishLicenseButtonState
    {
        SIGNIN,
        RELINQUISH,
        FINISH
    }
}
