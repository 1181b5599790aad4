using Android.Views;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	public partial class SearchResultsFragment
	{
		/// <summary>
		/// Hides the search bar's speech orb, which OnStart schedules once the bar has been drawn.
		/// Before the view exists there is nothing to hide.
		/// </summary>
		private void HideSpeechOrb()
		{
			var speechOrb = View?.FindViewById(Resource.Id.lb_search_bar_speech_orb);
			if (speechOrb != null)
				speechOrb.Visibility = ViewStates.Gone;
		}
	}
}
