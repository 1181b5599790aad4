using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// 	Message used to request the watchlist be reloaded using MvvmCross Messenger.
	/// </summary>
	public class ReloadWatchlistMessage : MvxMessage
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="ReloadWatchlistMessage"/> class.
		/// </summary>
		/// <param name="sender"> The sender of the message. </param>
		public ReloadWatchlistMessage(object sender) : base(sender) 
		{
		}
	}
}
