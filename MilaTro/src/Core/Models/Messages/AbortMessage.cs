/*
 * MvvmCross messenger message with no payload, so subscribers learn only the sender.
 */
using MvvmCross.Plugin.Messenger;

namespace MilaTro.Core.Models.Messages
{
	/// <summary>
	/// mvvmcross message 
	/// </summary>
	public class AbortMessage : MvxMessage
	{
		public AbortMessage (object sender) : base(sender)
		{
		}
	}
}
