using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// Sent when a dialog page (rating, share rating, purchase confirmation) closes; subscribers check
	/// the sender's type.
	/// </summary>
	public class ClosedMessage : MvxMessage
	{
		public ClosedMessage(object sender)
			: base(sender)
		{
		}
	}
}
