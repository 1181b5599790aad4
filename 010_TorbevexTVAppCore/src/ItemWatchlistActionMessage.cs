using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// 	Message used to add or remove an item from the watchlist using MvvmCross Messenger.
	/// </summary>
	public class ItemWatchlistActionMessage : MvxMessage
	{
		/// <summary>
		/// 	Enumeration that represents the action to perform with the content.
		/// </summary>
		public enum WatchlistAction
		{
			/// <summary>
			/// Any value other than Add is handled as a removal by WatchlistService.
			/// </summary>
			Add,
			Remove
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="ItemWatchlistActionMessage"/> class.
		/// </summary>
		/// <param name="sender"> The sender of the message. </param>
		/// <param name="itemId"> The id of the item. </param>
		/// <param name="watchlistAction"> The action to take with the content. </param>
		public ItemWatchlistActionMessage(object sender, string itemId, WatchlistAction watchlistAction) : base(sender)
		{
			// The item id is passed through unchecked; WatchlistService sends it to the API as
			// given.
			ItemId = itemId;
			Action = watchlistAction;
		}

		/// <summary>
		/// 	Gets the identifier of the item.
		/// </summary>
		/// <value>
		/// 	The identifier of the item.
		/// </value>
		public string ItemId { get; }

		/// <summary>
		/// Tells WatchlistService whether to add or remove the item.
		/// </summary>
		public WatchlistAction Action { get; }
	}
}
