/*
 * Applies watchlist add and remove requests that arrive as ItemWatchlistActionMessage over the
 * messenger, calling the TV API only for signed-in users outside kids mode. HasWatchlist exposes
 * the same two conditions. A request that fails either check is logged and dropped, and API errors
 * are logged rather than thrown, so the sender gets no result back.
 */
using System;
using Torbevex.TVApi.Client;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Lorvinix.Mobile.Accounts;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace Torbevex.TVApp.Core
{
	/// <summary>
	/// 	Manages the watchlist.
	/// </summary>
	public sealed class WatchlistService : NotifyPropertyChangedBase, IDisposable
	{
		private static readonly Logger Log = LogManager.GetLogger(nameof(WatchlistService));

		public WatchlistService(IMvxMessenger messenger, AuthenticationManager authenticationManager, KidsModeService kidsModeService)
		{
			m_authenticationManager = authenticationManager;
			m_kidsModeService = kidsModeService;
			m_subscription = messenger.Subscribe<ItemWatchlistActionMessage>(OnSetWatchlist);
		}

		/// <summary>
		/// Computed on each read from the authentication manager and the kids-mode service rather
		/// than stored.
		/// </summary>
		public bool HasWatchlist => m_authenticationManager.IsSignedIn && !m_kidsModeService.IsKidsMode;

		public void Dispose() // Called from IoC, implicit.
		{
			if (m_subscription != null)
			{
				m_subscription.Dispose();
				m_subscription = null;
			}
		}

		private readonly AuthenticationManager m_authenticationManager;
		private readonly KidsModeService m_kidsModeService;
		private MvxSubscriptionToken m_subscription;

		private async void OnSetWatchlist(ItemWatchlistActionMessage message)
		{
			if (!m_authenticationManager.IsSignedIn)
			{
				Log.Warn("Not setting watchlist for unauthenticated user");
				return;
			}

			if (m_kidsModeService.IsKidsMode)
			{
				Log.Warn("Not setting watchlist in kids mode");
				return;
			}

			try
			{
				TVApiClient apiClient = Mvx.IoCProvider.Resolve<TVApiClient>();
				// Any action other than Add is treated as Remove; the enum declares only these two
				// values.
				if (message.Action == ItemWatchlistActionMessage.WatchlistAction.Add)
				{
					await apiClient.AddWatchlistItemAsync(message.ItemId);
				}
				else
				{
					await apiClient.RemoveWatchlistItemAsync(message.ItemId);
				}
			}
			catch (Exception e)
			{
				Log.Error("Error setting watchlist: {0}", e);
			}
		}
	}
}
