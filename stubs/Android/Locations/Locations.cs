// Stand-in for Android.Locations of Mono.Android (stubs/Android): the stand-in device has no location providers; not the real library.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
	public enum Availability
	{
		OutOfService = 0,
		TemporarilyUnavailable = 1,
		Available = 2,
	}

	public interface ILocationListener : IJavaObject
	{
		void OnLocationChanged(Location location);

		void OnProviderDisabled(string provider);

		void OnProviderEnabled(string provider);

		void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
	}

	public class Location : Java.Lang.Object
	{
		public Location(string provider)
		{
			Provider = provider;
		}

		public Location(Location l)
		{
			Provider = l.Provider;
			Time = l.Time;
			Latitude = l.Latitude;
			Longitude = l.Longitude;
			if (l.HasAccuracy)
				Accuracy = l.Accuracy;
		}

		private float m_accuracy;

		public virtual float Accuracy
		{
			get => m_accuracy;
			set
			{
				m_accuracy = value;
				HasAccuracy = true;
			}
		}

		public virtual bool HasAccuracy { get; private set; }

		public virtual double Latitude { get; set; }

		public virtual double Longitude { get; set; }

		public virtual string Provider { get; set; }

		public virtual long Time { get; set; }
	}

	public class LocationProvider : Java.Lang.Object
	{
	}

	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";

		private readonly List<ILocationListener> m_listeners = new List<ILocationListener>();

		internal LocationManager()
		{
		}

		/// <summary>
		/// Null for every provider in this stub; on a device it returns the provider's last known
		/// fix.
		/// </summary>
		public virtual Location GetLastKnownLocation(string provider) => null;

		public virtual LocationProvider GetProvider(string name) => null;

		/// <summary>
		/// Listeners are stored but never called here, unlike a device, which sends them fixes.
		/// </summary>
		public virtual void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) => m_listeners.Add(listener);

		public virtual void RemoveUpdates(ILocationListener listener) => m_listeners.Remove(listener);
	}
}
