// Stand-in for Google Play Services common parts (Android.Gms.Common, .Common.Apis, .Gcm, stubs/Android): services answer "available"; push registration gives a device token; not the real library.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Common
{
	public sealed class ConnectionResult : Java.Lang.Object
	{
		public const int Success = 0;
		public const int ServiceMissing = 1;
	}

	public class GoogleApiAvailability : Java.Lang.Object
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

		public virtual int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

		public virtual bool IsUserResolvableError(int errorCode) => false;
	}
}

namespace Android.Gms.Common.Apis
{
	public interface IResult : IJavaObject
	{
	}

	public interface IPendingResult : IJavaObject
	{
	}

	/// <summary>The result of a Play Services call; here every call completes at once.</summary>
	public abstract class PendingResult : Java.Lang.Object, IPendingResult
	{
		internal Task<IResult> Task { get; } = System.Threading.Tasks.Task.FromResult<IResult>(new CompletedResult());

		private sealed class CompletedResult : Java.Lang.Object, IResult
		{
		}
	}

	internal sealed class CompletedPendingResult : PendingResult
	{
	}

	public static class IPendingResultExtensions
	{
		public static TaskAwaiter<IResult> GetAwaiter(this IPendingResult self) => ((self as PendingResult)?.Task ?? Task.FromResult<IResult>(null)).GetAwaiter();
	}
}

namespace Android.Gms.Gcm
{
	/// <summary>Push registration: the token is derived from the device id and the sender ids, so it is the same on each run.</summary>
	public class GoogleCloudMessaging : Java.Lang.Object
	{
		private static readonly GoogleCloudMessaging s_instance = new GoogleCloudMessaging();

		public static GoogleCloudMessaging GetInstance(Context context) => s_instance;

		public virtual string Register(params string[] senderIds)
		{
			var hash = SHA1.HashData(Encoding.UTF8.GetBytes(DeviceHost.AndroidId + ":" + string.Join(",", senderIds)));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}
	}
}
