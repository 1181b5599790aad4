/*
 * Builds and sends Raygun reports, doing nothing when no Raygun client is current. Each report
 * carries device and client details, the current user and the innermost meaningful exception. The
 * caller's formatted text replaces the exception message. UpdateUserInfo sets the user id that
 * CreateMessageBuilder attaches to later reports.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.OS;
using JetBrains.Annotations;
using Libronix.Utility;
using Libronix.Utility.Invariant;
using Mindscape.Raygun4Net;

namespace Lorvinix.Mobile.Android.Raygun
{
	public static class RaygunUtility
	{
		// If exception details contains only wrapper exceptions, Raygun's website will not display any exception details
		private static readonly Type[] s_wrapperExceptions = new Type[]
		{
			typeof(TargetInvocationException), // Supposed to be called from Reflection
			typeof(AggregateException), // Supposed to be called from TPL
		};

		public static void LogError(string messageFormat, params object[] args)
		{
			LogError(null, messageFormat, args);
		}

		public static void LogError([CanBeNull] Exception ex, string messageFormat, params object[] args)
		{
			var client = RaygunClient.Current;

			if (client != null)
			{
				var builder = CreateMessageBuilder();
				ex = StripWrapperExceptions(ex);
				// With no exception given, an empty Exception is used so the report still has
				// exception details to hold the message.
				builder.SetExceptionDetails(ex ?? new Exception());

				var message = builder.Build();

				// A null format keeps the exception's own message, and with no args the format is
				// used as-is without formatting.
				if (messageFormat != null)
					message.Details.Error.Message = args.IsNullOrEmpty() ? messageFormat : messageFormat.FormatInvariant(args);

				client.SendInBackground(message);
			}
		}

		public static void UpdateUserInfo([CanBeNull] int? userId)
		{
			var client = RaygunClient.Current;

			// A null id clears the user, so later reports carry none.
			if (client != null)
				client.User = userId.HasValue ? userId.Value.ToInvariantString() : null;
		}

		[MustUseReturnValue]
		private static IRaygunMessageBuilder CreateMessageBuilder()
		{
			var client = RaygunClient.Current;

			// The machine name reads like "<model> (API 30 / 11)". An explicit UserInfo wins over
			// User, and an empty User gives no user.
			return RaygunMessageBuilder.New
				.SetEnvironmentDetails()
				.SetMachineName("{0} (API {1} / {2})".FormatInvariant(Build.Model, Build.VERSION.SdkInt, Build.VERSION.Release))
				.SetClientDetails()
				.SetVersion(client.ApplicationVersion)
				.SetUser(client.UserInfo ?? (string.IsNullOrEmpty(client.User) ? null : new Mindscape.Raygun4Net.Messages.RaygunIdentifierMessage(client.User)));
		}

		[CanBeNull]
		private static Exception StripWrapperExceptions([CanBeNull] Exception exception)
		{
			// Recurses through TargetInvocationException and AggregateException while they have an
			// inner exception. For an AggregateException this keeps only its first inner
			// exception.
			if (exception != null && s_wrapperExceptions.Any(wrapperException => exception.GetType() == wrapperException && exception.InnerException != null))
				return StripWrapperExceptions(exception.InnerException);

			return exception;
		}
	}
}
