/*
 * An MvvmCross messenger message with no payload beyond its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Android
{
	public class ConfirmPurchaseMessage : MvxMessage 
	{
		public ConfirmPurchaseMessage(object sender) : base(sender)
		{
		}
	}
}
