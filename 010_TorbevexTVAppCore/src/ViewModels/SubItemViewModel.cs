/*
 * Holds the display data for one episode or sub-item. Of its settable properties, only Progress
 * raises change notifications.
 */
using System.Windows.Input;
using Libronix.Utility;

namespace Torbevex.TVApp.Core.ViewModels
{
	public sealed class SubItemViewModel : NotifyPropertyChangedBase
	{
		public string Id { get; set; }
		public string EpisodeTitle { get; set; }
		public string SectionTitle { get; set; }
		public string CoverUrl { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }

		public int Duration { get; set; }
		public string FormattedDuration { get; set; }

		public float Progress
		{
			get => m_progress;
			set => SetPropertyField(nameof(Progress), value, ref m_progress);
		}

		/// <summary>
		/// Treats Progress as a fraction of Duration and truncates the result. For example, 0.25 ×
		/// 1200 gives 300, and 0.999 × 10 gives 9.
		/// </summary>
		public int GetProgressValue() => (int) (Progress * Duration);

		public ICommand PlayCommand { get; set; }
		public ProductInfo ProductInfo { get; set; }

		private float m_progress;
	}
}
