using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Torbevex.TVApi.Client;
using Torbevex.TVApp.Core.Amplitude;
using Libronix.Utility.Json;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using Lorvinix.Mobile.Accounts;
using Lorvinix.Mobile.ViewModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Torbevex.TVApp.Core.ViewModels
{
	/// <summary>
	/// Plays an item, or an item of a playlist and then the ones after it: the stream of each item
	/// comes from its formats, and the positions the views report are saved as the item's progress.
	/// Its input is the bundle that PlayVideoMessageUtility.ToViewModelBundle builds.
	/// </summary>
	public sealed class VideoViewModel : ViewModelBase
	{
		public VideoViewModel(AnalyticsService analyticsService, KidsModeService kidsModeService, AuthenticationManager authenticationManager)
		{
			m_analyticsService = analyticsService;
			m_kidsModeService = kidsModeService;
			m_authenticationManager = authenticationManager;
		}

		/// <summary>
		/// Raised when the stream of the item can't be had, after the user has seen the error.
		/// </summary>
		public event EventHandler ErrorLoading;

		public string StreamUrl
		{
			get => m_streamUrl;
			private set => SetPropertyField(nameof(StreamUrl), value, ref m_streamUrl);
		}

		/// <summary>
		/// The MIME type of the stream.
		/// </summary>
		public string ContentType { get; private set; }

		/// <summary>
		/// Where playback starts, in seconds.
		/// </summary>
		public int StartTime { get; private set; }

		public string Title { get; private set; }

		public string RatingItemId { get; private set; }

		public bool IsKidsMode => m_kidsModeService.IsKidsMode;

		/// <summary>
		/// Empty when a single item plays.
		/// </summary>
		public ReadOnlyCollection<PlaylistItem> Playlist { get; private set; } = new ReadOnlyCollection<PlaylistItem>(new PlaylistItem[0]);

		/// <summary>
		/// The index of the current item in Playlist.
		/// </summary>
		public int PlaylistIndex { get; private set; }

		public bool HasNextVideo => PlaylistIndex < Playlist.Count - 1;

		public IMvxCommand NextCommand => m_nextCommand ??= new MvxCommand(PlayNext);

		public override void Start()
		{
			base.Start();
			LoadStream();
		}

		public void TrackPlay(int positionSeconds)
		{
			m_analyticsService.SendMediaPageInfo(m_itemId, Title);
			m_analyticsService.SendVideoEvent("Play", m_itemId, positionSeconds);
		}

		/// <summary>
		/// Completes when the progress saves made so far are done (a screen waits for it before reading
		/// progress back).
		/// </summary>
		public static Task ProgressSaved { get; private set; } = Task.CompletedTask;

		/// <summary>
		/// Saves the end of the watched segment as the item's progress; progress is kept only for a
		/// signed-in user. Saves go one after another, so the last position is the one kept.
		/// </summary>
		public void TrackProgressSegment(int startSeconds, int lengthSeconds)
		{
			if (!m_authenticationManager.IsSignedIn)
				return;

			var progress = new ProgressDto
			{
				Kind = "time",
				Value = startSeconds + lengthSeconds,
				StartTime = startSeconds,
				Length = lengthSeconds,
				PlayId = m_playId,
			};
			ProgressSaved = SaveProgressAsync(ProgressSaved, m_itemId, progress, IsKidsMode ? KidsModeService.KidsCategoryId : null);
		}

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			base.InitFromBundle(parameters);
			LoadState(parameters);
		}

		protected override void ReloadFromBundle(IMvxBundle state)
		{
			base.ReloadFromBundle(state);
			LoadState(state);
		}

		protected override void SaveStateToBundle(IMvxBundle bundle)
		{
			bundle.Data[c_itemIdKey] = m_itemId;
			bundle.Data[c_ratingItemIdKey] = RatingItemId;
			bundle.Data[c_titleKey] = Title;
			bundle.Data[c_startTimeKey] = StartTime.ToString(CultureInfo.InvariantCulture);
			bundle.Data[c_playlistKey] = Playlist.ToJson();

			base.SaveStateToBundle(bundle);
		}

		/// <summary>
		/// A bundle without an item id is ignored. A playlist that does not hold the item is dropped,
		/// so the item plays alone.
		/// </summary>
		private void LoadState(IMvxBundle bundle)
		{
			if (bundle == null || !bundle.Data.TryGetValue(c_itemIdKey, out var itemId) || itemId == null)
				return;

			var playlist = bundle.Data.TryGetValue(c_playlistKey, out var playlistJson) && playlistJson != null
				? playlistJson.FromJson<List<PlaylistItem>>()
				: new List<PlaylistItem>();
			var index = playlist.FindIndex(x => x.ItemId == itemId);
			if (index < 0)
				playlist.Clear();

			m_itemId = itemId;
			Playlist = playlist.AsReadOnly();
			PlaylistIndex = Math.Max(index, 0);
			RatingItemId = bundle.Data.TryGetValue(c_ratingItemIdKey, out var ratingItemId) ? ratingItemId : null;
			Title = bundle.Data.TryGetValue(c_titleKey, out var title) && title != null ? title : (index < 0 ? null : playlist[index].Title);
			StartTime = bundle.Data.TryGetValue(c_startTimeKey, out var startTime) && startTime != null ? int.Parse(startTime, CultureInfo.InvariantCulture) : 0;
		}

		private static async Task SaveProgressAsync(Task previousSave, string itemId, ProgressDto progress, string categoryParentId)
		{
			await previousSave;
			try
			{
				await Mvx.IoCProvider.Resolve<TVApiClient>().SetProgressAsync(itemId, progress, categoryParentId);
			}
			catch (WebServiceException e)
			{
				Log.Error("Error saving progress of item {0}: {1}", itemId, e);
			}
		}

		private void PlayNext()
		{
			PlaylistIndex++;
			var item = Playlist[PlaylistIndex];
			m_itemId = item.ItemId;
			RatingItemId = item.RatingItemId;
			Title = item.Title;
			StartTime = item.StartTime;
			RaisePropertyChanged(nameof(HasNextVideo));
			LoadStream();
		}

		/// <summary>
		/// Takes the first format of the current item; with none, or when the request fails, the
		/// user is told and ErrorLoading is raised.
		/// </summary>
		private async void LoadStream()
		{
			var itemId = m_itemId;
			m_playId = Guid.NewGuid().ToString("N");

			FormatDto format = null;
			try
			{
				using (StartWorking())
				using (StartNetworkWorking())
					format = (await Mvx.IoCProvider.Resolve<TVApiClient>().GetItemFormatsAsync(itemId)).OK?.Formats?.FirstOrDefault();
			}
			catch (WebServiceException e)
			{
				Log.Error("Error getting formats of item {0}: {1}", itemId, e);
			}

			if (format?.Url == null)
			{
				Mvx.IoCProvider.Resolve<IUserInteraction>().Alert(OurResources.ErrorLoadingMedia, () => ErrorLoading?.Invoke(this, EventArgs.Empty));
				return;
			}

			ContentType = format.Type;
			StreamUrl = format.Url;
		}

		private const string c_itemIdKey = "ItemId";
		private const string c_ratingItemIdKey = "RatingItemId";
		private const string c_titleKey = "Title";
		private const string c_startTimeKey = "StartTime";
		private const string c_playlistKey = "Playlist";

		private static readonly Logger Log = LogManager.GetLogger(nameof(VideoViewModel));

		private readonly AnalyticsService m_analyticsService;
		private readonly KidsModeService m_kidsModeService;
		private readonly AuthenticationManager m_authenticationManager;
		private string m_itemId;
		private string m_playId;
		private string m_streamUrl;
		private IMvxCommand m_nextCommand;
	}
}
