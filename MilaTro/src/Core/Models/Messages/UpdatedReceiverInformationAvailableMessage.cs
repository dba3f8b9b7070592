/*
 * MvvmCross messenger message that hands subscribers the RentaDexSystemInfo given at construction,
 * along with the sender.
 */
using MvvmCross.Plugin.Messenger;
using MilaTro.Core.Models.DeviceOperation;

namespace MilaTro.Core.Models.Messages
{
    /// <summary>
    /// mvvmcross message 
    /// </summary>
    public class UpdatedReceiverInformationAvailableMessage : MvxMessage
    {
        public UpdatedReceiverInformationAvailableMessage(object sender, RentaDexSystemInfo systemInfo) : base(sender)
        {
            SystemInfo = systemInfo;
        }

        /// <summary>
        /// Holds whatever the constructor was given, including null.
        /// </summary>
        public RentaDexSystemInfo SystemInfo;
    }
}
