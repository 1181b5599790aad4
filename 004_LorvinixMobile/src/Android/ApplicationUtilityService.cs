namespace Lorvinix.Mobile.Android
{
	public sealed class ApplicationUtilityService : IApplicationUtilityService
	{
		#region IApplicationUtilityService implementation

		/// <summary>
		/// Android specific implementation for restarting the app. This is done by launching an intent that will
		/// start the app on an alarm with a 1 sec delay before shutting down the app.
		/// </summary>
		public void RestartApp()
		{
			AndroidApplicationUtility.RebootApp();
		}
		#endregion
	}
}
