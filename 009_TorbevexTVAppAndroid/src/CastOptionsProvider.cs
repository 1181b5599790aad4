using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Cast.Framework;
using Android.Gms.Cast.Framework.Media;
using Torbevex.TVApp.Core;

namespace Torbevex.TVApp.Android
{
	/// <summary>
	/// The OptionsProvider is one of the key components of the cast framework as it provides
	/// the CastOptions that contain the receiver application ID used to initialize the SDK.
	/// </summary>
	[Service (Name = "com.torbevex.tvapp.android.CastOptionsProvider")]
	public class CastOptionsProvider : Java.Lang.Object, IOptionsProvider
	{
        /// <summary>
        /// Returns null: no session providers are added beyond the cast framework's default.
        /// </summary>
        public IList<SessionProvider> GetAdditionalSessionProviders (Context appContext)
		{
			return null;
		}

		/// <summary>
		/// Creates the cast options, using the receiver app ID from the product configuration.
		/// </summary>
		/// <returns>The options.</returns>
		/// <param name="appContext">App context.</param>
        public CastOptions GetCastOptions (Context appContext)
		{
			var notificationOptions = new NotificationOptions.Builder()
				.SetTargetActivityClassName("com.torbevex.tvapp.android.ExpandedControlsActivity")
				.Build();

			var mediaOptions = new CastMediaOptions.Builder()
				.SetNotificationOptions(notificationOptions)
					.SetExpandedControllerActivityClassName("com.torbevex.tvapp.android.ExpandedControlsActivity").Build();

			return new CastOptions.Builder()
                .SetReceiverApplicationId(ProductConfiguration.Instance.CastReceiverAppId)
					.SetCastMediaOptions(mediaOptions)
					.Build();

		}

    }
}
