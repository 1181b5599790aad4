using Libronix.Utility;
using Libronix.Utility.Json;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using Lorvinix.TouchPoints.Models.Base;
using Lorvinix.TouchPoints.Models.LogV2;
using Lorvinix.TouchPoints.V2.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lorvinix.Mobile.Accounts
{
	/// <summary>
	/// This class represents the client-side manager of TouchPoints events. It is an abstraction layer over logging events to TouchPoints.
	/// </summary>
	public sealed class TouchPointsManager
	{
		#region Fields

		private const string c_sessionEventType = "session";
		private static readonly Logger Log = LogManager.GetLogger(typeof(TouchPointsManager).Name);
		private readonly ServiceClientFactory m_serviceClientFactory;
		private readonly AuthenticationManager m_authenticationManager;
		private readonly DeviceManager m_deviceManager;

		#endregion

		#region Construction

		/// <summary>
		/// Creates an instance of the TouchPointsManager using the provided ServiceClientFactory.
		/// </summary>
		/// <param name="serviceClientFactory">ServiceClientFactory used to create service clients.</param>
		/// <param name="authenticationManager">AuthenticationManager used to work with logged in user.</param>
		/// <param name="deviceManager">DeviceManager used to get device-specific information for TouchPoints.</param>
		public TouchPointsManager( ServiceClientFactory serviceClientFactory, AuthenticationManager authenticationManager, DeviceManager deviceManager )
		{
			m_serviceClientFactory = serviceClientFactory;
			m_authenticationManager = authenticationManager;
			m_deviceManager = deviceManager;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Logs the event that signifies the start of a session.
		/// </summary>
		public async Task LogSessionStart()
		{
			await LogEvent( c_sessionEventType );
		}

		/// <summary>
		/// Logs an event to TouchPoints.
		/// </summary>
		/// <param name="eventType">The type of the event to log.</param>
		/// <param name="data">Any event-specific data to log. If there is not data, set it to null.</param>
		public async Task LogEvent( string eventType, Dictionary<string, object> data = null )
		{
			// The event is built and sent on a thread-pool thread, so the network call never runs
			// on the caller's thread; the returned task completes after the send or after a logged
			// failure.
			await Task.Run( () => DoLogEvent( eventType, data ) );
		}

		#endregion

		#region Private Methods

		private void DoLogEvent( string eventType, Dictionary<string, object> data )
		{
			// Anonymous users are skipped before any client is created, because CreateEvent reads
			// the signed-in user's ID.
			if ( !m_authenticationManager.IsSignedIn )
			{
				Log.Warn( "Not logging event for anonymous user: {0}", eventType );

				return;
			}

			try
			{
				TouchPointsLogV2Client client = m_serviceClientFactory.CreateTouchPointsClient();
				EventWithRegistrationDto eventToSave = CreateEvent( eventType, data );

				Log.Debug( "Logging event: {0}", JsonUtility.ToJson( eventToSave ) );

				// Each call sends a collection holding exactly one event.
				client.CreateEvents( new EventWithRegistrationCollectionDto() { Events = new EventWithRegistrationDto[] { eventToSave } } );
			}
			catch ( WebServiceException ex )
			{
				// Lets an authentication failure be detected before the error is downgraded to a
				// warning; only WebServiceException is caught here, so other exceptions fault the
				// returned task.
				AuthenticationLostUtility.ValidateAuthentication( ex );

				Log.Warn( "Error logging event \"{0}\": {1}", eventType, ex );
			}
		}

		/// <summary>
		/// Data is passed through as given and may be null when the event has no extra data.
		/// </summary>
		private EventWithRegistrationDto CreateEvent( string eventType, Dictionary<string, object> data )
		{
			return new EventWithRegistrationDto()
			{
				EventType = eventType,
				UserId = m_authenticationManager.User.Id,
				RegistrationId = m_deviceManager.RegistrationId,
				Data = data
			};
		}

		#endregion
	}
}
