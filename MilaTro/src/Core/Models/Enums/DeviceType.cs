/*
 * Distinguishes the two device kinds, a controller or a receiver.
 */
namespace MilaTro.Core.Models.Enums
{
    public enum DeviceType
    {
        DEVICE_TYPE_CONTROLLER,
        DEVICE_TYPE_RECEIVER
    }
}
