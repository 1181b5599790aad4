using Android.Media;
using MvvmCross;
using Torbevex.TVApp.Core;

namespace Torbevex.TVApp.Android.Views
{
	public partial class VideoActivity
	{
		/// <summary>
		/// A playback error stops progress tracking and the spinner, tells the user, and closes the
		/// screen once the message is dismissed. Marking the error handled keeps the video view from
		/// also reporting completion, which would open the rating dialog.
		/// </summary>
		private void VideoView_Error(object sender, MediaPlayer.ErrorEventArgs e)
		{
			Log.Error("VideoView_Error - {0} {1}", e.What, e.Extra);
			e.Handled = true;

			StopUpdateTimers();
			m_isWorking = false;
			UpdateProgressBarVisibility();

			Mvx.IoCProvider.Resolve<Lorvinix.Mobile.ViewModels.IUserInteraction>().Alert(OurResources.ErrorPlayingMedia, Finish);
		}
	}
}
