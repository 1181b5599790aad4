using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// 	Message used to request the recent items list be reloaded using MvvmCross Messenger.
	/// </summary>
	public class ReloadRecentlyWatchedMessage : MvxMessage
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="ReloadRecentlyWatchedMessage"/> class.
		/// </summary>
		/// <param name="sender"> The sender of the message. </param>
		public ReloadRecentlyWatchedMessage(object sender) : base(sender) 
		{
		}
	}
}
