/*
 * Converts a Cast MediaStatus into a JSON token, so playback status can be passed on as plain
 * data. Integer idle reasons and player states become lowercase strings, and codes that are not
 * listed become null. The nested MediaInfo becomes its own object, or null when no media is
 * loaded.
 */
using Android.Gms.Cast;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Libronix.Utility.Json;

namespace Torbevex.TVApp.Android
{
	internal static class MediaStatusUtility
	{
		/// <summary>
		/// Extension method. The anonymous object's property names become the JSON keys, so
		/// renaming one of them changes the output.
		/// </summary>
		public static JToken ToJToken(this MediaStatus mediaStatus)
		{
			return JsonUtility.ToJToken(new {
				ActiveTrackIds = mediaStatus.GetActiveTrackIds(),
				CustomData = mediaStatus.CustomData,
				IdleReason = GetIdleReason(mediaStatus.IdleReason),
				IsMute = mediaStatus.IsMute,
				MediaInfo = GetMediaInfo(mediaStatus.MediaInfo),
				PlaybackRate = mediaStatus.PlaybackRate,
				PlayerState = GetPlayerState(mediaStatus.PlayerState),
				StreamPosition = mediaStatus.StreamPosition,
				StreamVolume = mediaStatus.StreamVolume
			});
		}

		/// <summary>
		/// Any code not matched here maps to null rather than to a string, so it appears as null in
		/// the JSON.
		/// </summary>
		static string GetIdleReason(int idleReason)
		{
			switch (idleReason)
            {
				case MediaStatus.IdleReasonCanceled: return "canceled";
				case MediaStatus.IdleReasonError: return "error";
				case MediaStatus.IdleReasonFinished: return "finished";
				case MediaStatus.IdleReasonInterrupted: return "interrupted";
				case MediaStatus.IdleReasonNone: return "none";
				default: return null;
			}
		}

		static string GetPlayerState(int playerState)
		{
			switch (playerState)
			{
				case MediaStatus.PlayerStateBuffering: return "buffering";
				case MediaStatus.PlayerStateIdle: return "idle";
				case MediaStatus.PlayerStatePaused: return "paused";
				case MediaStatus.PlayerStatePlaying: return "playing";
				case MediaStatus.PlayerStateUnknown: return "unknown";
				default: return null;
			}
		}

		/// <summary>
		/// When no media is loaded, the status gets a null MediaInfo entry rather than throwing.
		/// </summary>
		static JToken GetMediaInfo(MediaInfo mediaInfo)
		{
			if (mediaInfo == null)
				return null;

			return JsonUtility.ToJToken(new {
				ContentId = mediaInfo.ContentId,
				ContentType = mediaInfo.ContentType,
				CustomData = mediaInfo.CustomData,
				StreamDuration = mediaInfo.StreamDuration,
				StreamType = mediaInfo.StreamType,
				TextTrackStyle = mediaInfo.TextTrackStyle
			});
		}
	}
}
