/*
 * Tracks the device's best known position by listening to Android's network location provider,
 * with GPS as a fallback, and passes each accepted fix on to registered listeners. Adding the
 * first listener runs Start, which seeds the position from both providers' last known fixes and
 * begins network updates; removing the last listener runs Stop. Each network fix turns GPS off and
 * reschedules the GPS start, while a missing or disabled network provider starts GPS at once.
 * Every raw fix is copied and cleaned of bad coordinates and times, then weighed against the held
 * fix by age, accuracy and provider. State is guarded by locking the manager instance, which the
 * provider callbacks lock too.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Lorvinix.Mobile.Android.Utility.DateTime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lorvinix.Mobile.Android.Location
{
  public class OurLocationManager
  {
    /// <summary>
    /// Adapts a delegate to IOurLocationListener. It does not override equality, so the HashSet
    /// matches it by reference, and removing it needs the same wrapper instance that was added.
    /// </summary>
    public class ActionOurLocationListener : IOurLocationListener
    {
      public ActionOurLocationListener(Action<NormalizedLocation> fn)
      {
        m_fn = fn;
      }

      public void OnLocationChanged(NormalizedLocation location)
      {
        m_fn(location);
      }

      private readonly Action<NormalizedLocation> m_fn;
    };

    /// <summary>
    /// Receives each accepted fix. Calls happen while the manager's lock is held.
    /// </summary>
    public interface IOurLocationListener
    {
      void OnLocationChanged(NormalizedLocation location);
    }

    public OurLocationManager()
    {
      // The constructor needs a thread with a synchronization context, such as the UI thread,
      // because FromCurrentSynchronizationContext throws without one; the delayed GPS start then
      // runs on that context.
      m_locationManager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
      m_locationListeners = new HashSet<IOurLocationListener>();

      // The delayed GPS start takes the same instance lock as every other state change, so it
      // cannot race Stop or a network fix.
      m_startGpsLocationListener = new DelayedTaskCaller(s_gpsFallbackDelay, () =>
      {
        lock (this)
        {
          if (m_startGpsLocationListener != null)
          {
            StartGpsLocationListener();
          }
        }
      }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    //
    // Public API
    //

    public virtual NormalizedLocation CurrentLocation
    {
      get
      {
        lock (this)
        {
          return m_currentLocation;
        }
      }
    }

    public virtual void AddLocationListener(IOurLocationListener listener)
    {
      lock (this)
      {
        // Only the first listener starts the providers. Start runs before the Add, so the
        // last-known fix it may announce reaches no one yet; a new listener can read
        // CurrentLocation for it.
        if (m_locationListeners.Count == 0)
          Start();

        // add listener when started
        m_locationListeners.Add(listener);
      }
    }

    public virtual void RemoveLocationListener(IOurLocationListener listener)
    {
      lock (this)
      {
        // A listener that was never added leaves the count unchanged; if the set is empty, Stop is
        // called and does nothing when no provider listener is running.
        m_locationListeners.Remove(listener);
        if (m_locationListeners.Count == 0)
          Stop();
      }
    }

    //
    // Our custom implementation
    //

    private void Start()
    {
      lock (this)
      {
        // Runs only when neither provider listener exists, so a second Start while either is
        // running does nothing.
        if (null == m_networkLocationListener && null == m_gpsLocationListener)
        {
          // m_currentLocation survives Stop, so on a restart the last known fixes have to beat the
          // fix held from the earlier session.
          var prevLoc = m_currentLocation;

          // last known locations
          m_currentLocation = GetMostReliableLocation(NormalizeLocationCandidate(GetLastKnownLocation(LocationManager.GpsProvider)), m_currentLocation);
          m_currentLocation = GetMostReliableLocation(NormalizeLocationCandidate(GetLastKnownLocation(LocationManager.NetworkProvider)), m_currentLocation);

          Log.Info("Starting location services, last known location: " + m_currentLocation);

          // Listeners are notified only when seeding actually changed the held fix.
          if (prevLoc != m_currentLocation)
            NotifyLocationUpdated();

          // start listening
          StartNetworkLocationListener();
        }
      }
    }

    private void Stop()
    {
      lock (this)
      {
        // Cancelling the pending GPS start here keeps a scheduled fallback from turning GPS on
        // after the manager has stopped.
        if (null != m_networkLocationListener)
        {
          Log.Info("Stopping network listener");
          m_locationManager.RemoveUpdates(m_networkLocationListener);
          m_networkLocationListener = null;
          m_startGpsLocationListener.Cancel();
        }

        if (null != m_gpsLocationListener)
        {
          Log.Info("Stopping gps listener");
          StopGpsLocationListener();
        }
      }
    }

    public static string LocationToDebugString(global::Android.Locations.Location location)
    {
      if (location == null)
        return null;

      // Time is printed as raw epoch milliseconds, and Accuracy is printed even when HasAccuracy
      // is false.
      return String.Format("Location[Provider={0},Time={1},Latitude={2},Longitude={3},HasAccuracy={4},Accuracy={5}]", location.Provider, location.Time, location.Latitude, location.Longitude, location.HasAccuracy, location.Accuracy);
    }

    //
    // Location managemnent
    //

    private void StartNetworkLocationListener()
    {
      var available = HasLocationProvider(LocationManager.NetworkProvider);
      // When the provider exists and a listener is already running, available stays true and
      // nothing changes.
      if (available && null == m_networkLocationListener)
      {
        Log.Info("Starting network listener");
        var newListener = new NetworkLocationListener(this);
        // A failed request counts the same as a missing provider, so either way the code falls
        // through to starting GPS immediately.
        available = RequestLocationUpdates(LocationManager.NetworkProvider, s_networkUpdateFrequency, newListener);

        if (available)
        {
          m_networkLocationListener = newListener;
          ScheduleGpsAsNetworkFallback();
        }
      }

      // Starting GPS here also cancels any pending delayed start.
      if (!available)
      {
        Log.Info("Network location provider does not exist");
        StartGpsAsNetworkFallback();
      }
    }

    void StartGpsAsNetworkFallback()
    {
      m_startGpsLocationListener.CallNow();
    }

    void ScheduleGpsAsNetworkFallback()
    {
      // GPS is turned off whenever network is working, and its start is pushed back again through
      // the delayed caller built with s_gpsFallbackDelay.
      StopGpsLocationListener();
      m_startGpsLocationListener.CallSoon();
    }

    private void StartGpsLocationListener()
    {
      // Cancelling first means an immediate start and a pending delayed start can't both run.
      m_startGpsLocationListener.Cancel();

      var available = HasLocationProvider(LocationManager.GpsProvider);
      if (available && null == m_gpsLocationListener)
      {
        Log.Info("Starting gps listener");
        var newListener = new GpsLocationListener(this);
        available = RequestLocationUpdates(LocationManager.GpsProvider, s_gpsUpdateFrequency, newListener);

        if (available)
        {
          m_gpsLocationListener = newListener;
        }
      }

      // When GPS is missing too, nothing is listening and the held fix stays as it is until a
      // provider reports.
      if (!available)
      {
        Log.Info("Gps location provider does not exist");
      }
    }

    void StopGpsLocationListener()
    {
      if (null != m_gpsLocationListener)
      {
        Log.Info("Stopping gps listener");
        m_locationManager.RemoveUpdates(m_gpsLocationListener);
        m_gpsLocationListener = null;
      }
    }

    private void DidUpdateToLocation(global::Android.Locations.Location newLocationRaw)
    {
      // Callers hold the instance lock: both provider callbacks call this inside lock(m_instance).
      var prevLoc = m_currentLocation;
      // Clamps a held fix stamped in the future back to now. Without this, a genuine new fix could
      // look more than two minutes older than the held one and be rejected.
      NormalizeCurrentLocationTime();
      var newLocation = GetMostReliableLocation(NormalizeLocationCandidate(newLocationRaw), m_currentLocation);

      if (prevLoc != newLocation)
      {
        m_currentLocation = newLocation;
        NotifyLocationUpdated();
      }
    }

    private void NotifyLocationUpdated()
    {
      lock (this)
      {
        // The listeners are copied to a list before the loop, so a listener may add or remove
        // listeners during its callback without breaking the enumeration; the lock is reentrant.
        foreach (var listener in m_locationListeners.ToList())
        {
          listener.OnLocationChanged(m_currentLocation);
        }
      }
    }

    //
    // Static Helpers
    //

    private static NormalizedLocation GetMostReliableLocation(NormalizedLocation newLocation, NormalizedLocation lastReliableLocation)
    {
      // A null candidate (absent or rejected as bad data) always keeps the old fix.
      if (newLocation != null)
      {
        if (null == lastReliableLocation)
          return newLocation;

        // Both times are epoch milliseconds, and s_locationTimeSignificance is 120000 ms. For
        // example, a candidate 180000 ms newer wins outright, and one 180000 ms older loses
        // outright.
        var timeDelta = newLocation.Location.Time - lastReliableLocation.Location.Time;

        // trust any newer locations
        if (timeDelta > s_locationTimeSignificance)
          return newLocation;

        // do not use significantly older data
        if (timeDelta < -s_locationTimeSignificance)
          return lastReliableLocation;

        // The cast truncates toward zero, so accuracies of 30.4 and 30.0 give 0 and count as
        // equal.
        var accuracyDelta = (int)(newLocation.Location.Accuracy - lastReliableLocation.Location.Accuracy);

        // use more accurate fixes
        if (accuracyDelta < 0)
          return newLocation;

        // use data same age data if more accurate
        if (timeDelta > 0)
        {
          // Within the window, a newer fix with equal accuracy wins, while an equally timed one
          // (delta 0) keeps the old fix.
          if (accuracyDelta == 0)
            return newLocation;

          // use reasonable fixes from the same provider
          if (accuracyDelta <= c_locationAccuracySignificance &&
            Java.Util.Objects.Equals(newLocation.Location.Provider, lastReliableLocation.Location.Provider))
          {
            // Example: 60000 ms newer with accuracy 50 against 30 gives a delta of 20, within 200,
            // so the fix wins when the provider matches and loses when it doesn't.
            return newLocation;
          }
        }
      }

      // trust old data
      return lastReliableLocation;
    }

    private void NormalizeCurrentLocationTime()
    {
      var currentTimestamp = DateTime.UtcNow.ToUnixTimestamp();

      if (m_currentLocation != null && m_currentLocation.Location.Time > currentTimestamp)
      {
        // The held fix is copied rather than changed in place, because a NormalizedLocation may
        // already have been handed to listeners.
        var newLocation = new global::Android.Locations.Location(m_currentLocation.Location);
        newLocation.Time = currentTimestamp;
        m_currentLocation = new NormalizedLocation(newLocation, m_currentLocation.RawLocation);
      }
    }

    private NormalizedLocation NormalizeLocationCandidate(global::Android.Locations.Location rawLocation)
    {
      // The copy lets the time be adjusted below while the untouched raw location stays in
      // RawLocation.
      var newLocation = rawLocation == null ? null : new global::Android.Locations.Location(rawLocation);

      // bad data
      if (newLocation != null)
      {
        // Only an exact 0,0 pair is rejected; a fix with just one coordinate at zero passes.
        if (newLocation.Latitude == 0 && newLocation.Longitude == 0)
        {
          Log.Warn($"Location is 0,0, presuming bad data and considering null, rawloc= {LocationToDebugString(rawLocation)}");
          newLocation = null;
        }
        else if (newLocation.Latitude < -90 || newLocation.Latitude > 90 ||
          newLocation.Longitude < -180 || newLocation.Longitude > 180)
        {
          Log.Warn($"Location has invalid coordinates, considering null, rawloc= {LocationToDebugString(rawLocation)}");
          newLocation = null;
        }
      }

      if (newLocation != null)
      {
        var currentTime = DateTime.UtcNow.ToUnixTimestamp();
        // A future timestamp becomes the held fix's time when one exists, and now otherwise, so
        // the fix cannot win purely by being stamped ahead.
        if (newLocation.Time > currentTime)
        {
          if (m_currentLocation != null)
          {
            // set it to the last reported time
            var lastReportedTime = m_currentLocation.Location.Time;
            Log.Warn($"Location is newer than the current time, resetting to the last time of {lastReportedTime}, rawloc= {LocationToDebugString(rawLocation)}");
            newLocation.Time = lastReportedTime;
          }
          else
          {
            // set to current time
            Log.Warn($"Location is newer than the current time and no previous fix, so setting to now {currentTime}, rawloc= {LocationToDebugString(rawLocation)}");
            newLocation.Time = currentTime;
          }
        }
        else if (newLocation.Time < c_effective0CutoffTime)
        {
          if (m_currentLocation != null)
          {
            // set it to the last reported time
            var lastReportedTime = m_currentLocation.Location.Time;
            Log.Warn($"Location is older than cutoff date, resetting to the last time of {lastReportedTime}, rawloc= {LocationToDebugString(rawLocation)}");
            newLocation.Time = lastReportedTime;
          }
          else
          {
            // set to current time
            Log.Warn($"Location is older than the cutoff date and no previous fix, so setting to now {currentTime}, rawloc= {LocationToDebugString(rawLocation)}");
            newLocation.Time = currentTime;
          }
        }

      }

      if (newLocation != null)
      {
        return new NormalizedLocation(newLocation, rawLocation);
      }
      else
      {
        return null;
      }
    }
    //
    // Utility and Service Helpers
    //

    global::Android.Locations.Location GetLastKnownLocation(string provider)
    {
      try
      {
        // A missing provider, or revoked permissions, yield null, which NormalizeLocationCandidate
        // turns into a null candidate.
        if (HasLocationProvider(provider))
          return m_locationManager.GetLastKnownLocation(provider);
      }
      catch (Java.Lang.SecurityException) { } // Security exceptions are thrown if the permissions are revoked

      return null;
    }

    bool HasLocationProvider(string provider)
    {
      try
      {
        // Failures are logged and reported as false, so callers treat a provider they cannot query
        // as absent.
        return (m_locationManager.GetProvider(provider) != null);
      }
      catch (Java.Lang.SecurityException ex)
      {
        Log.Info("Failed to get location provider " + provider, ex);
      }
      catch (ArgumentException ex)
      {
        Log.Info("Failed to get location provider " + provider, ex);
      }

      return false;
    }

    bool RequestLocationUpdates(string provider, long updateFrequency, ILocationListener locationListener)
    {
      try
      {
        // A minimum distance of 0 means updates are limited only by the time interval in
        // milliseconds.
        m_locationManager.RequestLocationUpdates(provider, updateFrequency, 0, locationListener);
        return true;
      }
      catch (ArgumentException ex)
      {
        Log.Info("Failed to request location updates from " + provider + " provider", ex);
      }
      catch (Java.Lang.SecurityException ex)
      {
        Log.Info("Failed to request location updates from " + provider + " provider", ex);
      }

      // A false result makes the caller skip storing the listener, so its field stays null.
      return false;
    }

    //
    // Location Listeners
    //

    class NetworkLocationListener : Java.Lang.Object, ILocationListener
    {
      public NetworkLocationListener(OurLocationManager instance)
      {
        m_instance = instance;
      }

      public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
      {
        Log.Debug($"Status of {provider} changed to {status}, extras: " + extras);
      }

      public void OnProviderEnabled(string provider)
      {
        Log.Debug("Provider is now enabled: " + provider);
        // Re-enabling the network provider turns GPS off again and reschedules its start.
        m_instance.ScheduleGpsAsNetworkFallback();
      }

      public void OnProviderDisabled(string provider)
      {
        Log.Debug("Provider is now disabled: " + provider);
        // Losing the network provider starts GPS without waiting.
        m_instance.StartGpsAsNetworkFallback();
      }

      public void OnLocationChanged(global::Android.Locations.Location location)
      {
        lock (m_instance)
        {
          // Fixes arriving after Stop has cleared the field are dropped.
          if (null != m_instance.m_networkLocationListener)
          {
            Log.Info("Location changed to " + LocationToDebugString(location));
            // Rescheduling before handling the fix keeps GPS off for as long as network fixes keep
            // arriving.
            m_instance.ScheduleGpsAsNetworkFallback();
            m_instance.DidUpdateToLocation(location);
          }
        }
      }

      readonly OurLocationManager m_instance;
    }

    class GpsLocationListener : Java.Lang.Object, ILocationListener
    {
      public GpsLocationListener(OurLocationManager instance)
      {
        m_instance = instance;
      }

      public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
      {
        Log.Debug($"Status of {provider} changed to {status}, extras: " + extras);
      }

      /// <summary>
      /// GPS availability changes are only logged; the network listener drives the fallback.
      /// </summary>
      public void OnProviderEnabled(string provider)
      {
        Log.Debug("Provider is now enabled: " + provider);
      }

      public void OnProviderDisabled(string provider)
      {
        Log.Debug("Provider is now disabled: " + provider);
      }

      public void OnLocationChanged(global::Android.Locations.Location location)
      {
        lock (m_instance)
        {
          // As with the network listener, fixes arriving after GPS has been stopped are ignored.
          if (null != m_instance.m_gpsLocationListener)
          {
            Log.Info("Location changed to " + LocationToDebugString(location));
            m_instance.DidUpdateToLocation(location);
          }
        }
      }

      readonly OurLocationManager m_instance;
    }

    //
    // Constants
    //

    const int c_locationAccuracySignificance = 200; // in meters
    const long c_effective0CutoffTime = 946684800000; // The start of 2000 in epoch time

    static readonly Logger Log = LogManager.GetLogger(typeof(OurLocationManager).Name);
    /// <summary>
    /// Interval in milliseconds passed as minTime to RequestLocationUpdates.
    /// </summary>
    static readonly long s_networkUpdateFrequency = TimeUtility.MinutesToMilliseconds(1);

    /// <summary>
    /// Wait between scheduling the GPS fallback and starting GPS.
    /// </summary>
    static readonly TimeSpan s_gpsFallbackDelay = TimeSpan.FromMinutes(5);
    static readonly long s_gpsUpdateFrequency = TimeUtility.MinutesToMilliseconds(5);
    /// <summary>
    /// Window in milliseconds inside which GetMostReliableLocation compares accuracy instead of
    /// trusting age alone.
    /// </summary>
    static readonly long s_locationTimeSignificance = TimeUtility.MinutesToMilliseconds(2);

    //
    // Data
    //

    readonly LocationManager m_locationManager;
    /// <summary>
    /// Guarded by the instance lock; whether it is empty decides when Start and Stop run.
    /// </summary>
    readonly HashSet<IOurLocationListener> m_locationListeners;
    readonly DelayedTaskCaller m_startGpsLocationListener;
    /// <summary>
    /// Null until a fix is accepted. It is replaced, never mutated, and read under the lock by
    /// CurrentLocation.
    /// </summary>
    NormalizedLocation m_currentLocation;

    /// <summary>
    /// Null whenever the provider isn't running. The callbacks check for null to discard late
    /// fixes.
    /// </summary>
    ILocationListener m_networkLocationListener;
    ILocationListener m_gpsLocationListener;
  }
}
