/*
 * Listens on the messenger for SetRatingMessage and forwards valid ratings to the TV API. A
 * message is dropped with a warning when the user is signed out or the rating lies outside 1 to 5.
 * Otherwise an analytics event is submitted first and the API call follows, and API failures are
 * only logged. Dispose ends the subscription.
 */
using System;
using Torbevex.TVApp.Core.Amplitude;
using Torbevex.TVApi.Client;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Lorvinix.Mobile.Accounts;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// 	Manages ratings.
	/// </summary>
	public sealed class RatingsService : IDisposable
	{
		private static readonly Logger Log = LogManager.GetLogger(nameof(RatingsService));

		public RatingsService(IMvxMessenger messenger, AuthenticationManager authenticationManager)
		{
			m_authenticationManager = authenticationManager;
			// The token is kept in a field because the MvvmCross messenger holds subscribers
			// weakly by default, and dropping the token would end the subscription.
			m_subscription = messenger.Subscribe<SetRatingMessage>(OnSetRating);
		}

		/// <summary>
		/// 	Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose() // Called from IoC, implicit.
		{
			// The field is cleared after disposing, so a second Dispose call does nothing.
			if (m_subscription != null)
			{
				m_subscription.Dispose();
				m_subscription = null;
			}
		}

		private readonly AuthenticationManager m_authenticationManager;
		private MvxSubscriptionToken m_subscription;

		private async void OnSetRating(SetRatingMessage message)
		{
			if (!m_authenticationManager.IsSignedIn)
			{
				Log.Warn("Not setting rating for unauthenticated user");
				return;
			}

			// The accepted range is 1 to 5 inclusive: 0 and 6 are logged and dropped, while 5
			// passes.
			if (message.Rating <= 0 || message.Rating > 5)
			{
				Log.Warn("Not setting out-of-range rating {0}", message.Rating);
				return;
			}

			// Submit analytics event to Amplitude
			var parameters = new System.Collections.Generic.Dictionary<string, object>
			{
				{ "Item Id", message.ItemId },
				{ "Title", message.ItemTitle ?? "Not Set" },
				{ "Rating", message.Rating }
			};
			// The event is submitted before the API call, so it is recorded even if the call below
			// fails.
			AmplitudeClient.SubmitEvent("Item - Rated", parameters);

			try
			{
				TVApiClient apiClient = Mvx.IoCProvider.Resolve<TVApiClient>();
				await apiClient.SetRatingAsync(message.ItemId, message.Rating, message.Share);
			}
			catch (Exception e)
			{
				Log.Error("Error setting rating: {0}", e);
			}
		}
	}
}
