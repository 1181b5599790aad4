/*
 * Pairs an adjusted Android location with the raw reading it came from. Callers use the adjusted
 * one through Location and can still reach the original through RawLocation. ToString prints both
 * with the same debug formatter.
 */
using Android.Locations;

using Libronix.Utility;

using Newtonsoft.Json;

namespace Lorvinix.Mobile.Android.Location
{
	public class NormalizedLocation
	{
		private readonly global::Android.Locations.Location m_normalizedLocation;

		private readonly global::Android.Locations.Location m_rawLocation;

		// only permit internal instantiation for tests
		internal NormalizedLocation(global::Android.Locations.Location normalizedLocation, global::Android.Locations.Location rawLocation)
		{
			// Both locations are checked before either field is set.
			Verify.IsNotNull(normalizedLocation);
			Verify.IsNotNull(rawLocation);

			m_normalizedLocation = normalizedLocation;
			m_rawLocation = rawLocation;
		}

		#region Properties

		public virtual global::Android.Locations.Location Location
		{
			get { return m_normalizedLocation; }
		}

		public virtual global::Android.Locations.Location RawLocation
		{
			get { return m_rawLocation; }
		}

		#endregion Properties

		public override string ToString()
		{
			return "NormalizedLocation= " + OurLocationManager.LocationToDebugString(m_normalizedLocation) + ", RawLocation= " + OurLocationManager.LocationToDebugString(m_rawLocation);
		}
	}
}
