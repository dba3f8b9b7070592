/*
 * MvvmCross messenger message with no payload beyond its sender, so subscribers act on its type
 * alone.
 */
using MvvmCross.Plugin.Messenger;

namespace MilaTro.Core.Models.Messages
{
    /// <summary>
    /// mvvmcross message 
    /// </summary>
    public class ProductListReloadMessage : MvxMessage
    {
        public ProductListReloadMessage(object sender) : base(sender)
        {
        }
    }
}
