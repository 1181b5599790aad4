/*
 * Holds the kids-mode flag and the Plus-subscription flag as properties that raise change
 * notifications; WatchlistService reads IsKidsMode to refuse watchlist changes.
 */
using Libronix.Utility;

namespace Torbevex.TVApp.Core
{
	public class KidsModeService : NotifyPropertyChangedBase
	{
		public static readonly string KidsCategoryId = "504";
		private bool m_isKidsMode;
		private bool m_hasPlusSubscription;

		public bool IsKidsMode
		{
			get
			{
				return m_isKidsMode;
			}
			set
			{
				SetPropertyField(nameof(IsKidsMode), value, ref m_isKidsMode);
			}
		}

		public bool HasPlusSubscription
		{
			get
			{
				return m_hasPlusSubscription;
			}
			set
			{
				SetPropertyField(nameof(HasPlusSubscription), value, ref m_hasPlusSubscription);
			}
		}
	}
}
