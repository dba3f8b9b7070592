/*
 * Static holder of the current device License, cleared back to null by reset.
 */
namespace MilaTro.Core.Models;

public class StaticProductStateVars
{
    public static License CurrentDeviceLicense;

    public static void ResetProductStateVars()
    {
        CurrentDeviceLicense = null;
    }
}
