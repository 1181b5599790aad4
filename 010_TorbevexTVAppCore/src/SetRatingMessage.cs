using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// 	Message used to set the rating of an item using MvvmCross Messenger.
	/// </summary>
	public class SetRatingMessage : MvxMessage
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="SetRatingMessage"/> class.
		/// </summary>
		/// <param name="sender"> The sender of the message. </param>
		/// <param name="itemId"> The id of the item. </param>
		/// <param name="itemTitle"> The title of the item. </param>
		/// <param name="rating"> The rating value. </param>
		/// <param name="share"> The share flag. </param>
		public SetRatingMessage(object sender, string itemId, string itemTitle, int rating, bool share) : base(sender)
		{
			// Values are stored unchecked; RatingsService drops ratings outside 1 to 5.
			ItemId = itemId;
			// May be null; analytics then reports "Not Set".
			ItemTitle = itemTitle;
			Rating = rating;
			// Forwarded to the API along with the rating.
			Share = share;
		}

		/// <summary>
		/// 	Gets the identifier of the item.
		/// </summary>
		public string ItemId { get; }

		/// <summary>
		/// 	Gets the title of the item.
		/// </summary>
		public string ItemTitle { get; }

		/// <summary>
		/// 	Gets the value of the rating.
		/// </summary>
		public int Rating { get; }

		/// <summary>
		/// 	Gets a value indicating whether to share the rating on social networks.
		/// </summary>
		public bool Share { get; }
	}
}
