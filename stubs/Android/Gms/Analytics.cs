// Stand-in for Google Analytics of Play Services (Android.Gms.Analytics, stubs/Android): a tracker logs the hits it would send; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;

namespace Android.Gms.Analytics
{
	public sealed class GoogleAnalytics : Java.Lang.Object
	{
		private static readonly GoogleAnalytics s_instance = new GoogleAnalytics();

		public static GoogleAnalytics GetInstance(Context context) => s_instance;

		/// <summary>
		/// The body is empty, so the period is ignored; in the real library it sets how often
		/// queued hits are dispatched, but this stub queues nothing.
		/// </summary>
		public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds)
		{
		}

		public Tracker NewTracker(string trackingId) => new Tracker(trackingId);
	}

	/// <summary>Keeps the fields set on it; each hit is written to the log ("GAv4") with those fields.</summary>
	public class Tracker : Java.Lang.Object
	{
		private readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();

		internal Tracker(string trackingId)
		{
			m_fields["&tid"] = trackingId;
		}

		public void Set(string key, string value) => m_fields[key] = value;

		public void SetScreenName(string screenName) => Set("&cd", screenName);

		public void SetPage(string page) => Set("&dp", page);

		public void SetTitle(string title) => Set("&dt", title);

		public void Send(IDictionary<string, string> @params)
		{
			var hit = new Dictionary<string, string>(m_fields);
			foreach (var pair in @params)
				hit[pair.Key] = pair.Value;
			// The hit is only written to the log, while the real tracker queues it for sending to
			// Google Analytics.
			Log.Info("GAv4", "hit: " + string.Join(", ", hit.Select(x => x.Key + "=" + x.Value)));
		}
	}

	public class HitBuilders : Java.Lang.Object
	{
		public class HitBuilder : Java.Lang.Object
		{
			internal readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();

			public IDictionary<string, string> Build() => new Dictionary<string, string>(m_fields);
		}

		public class ScreenViewBuilder : HitBuilder
		{
			public ScreenViewBuilder()
			{
				m_fields["&t"] = "screenview";
			}
		}

		public class EventBuilder : HitBuilder
		{
			public EventBuilder(string category, string action)
			{
				m_fields["&t"] = "event";
				m_fields["&ec"] = category;
				m_fields["&ea"] = action;
			}

			public EventBuilder SetLabel(string label)
			{
				m_fields["&el"] = label;
				return this;
			}

			public EventBuilder SetValue(long value)
			{
				m_fields["&ev"] = value.ToString();
				return this;
			}
		}
	}
}
