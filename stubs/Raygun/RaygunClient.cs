// Plain stand-in for the crash-report service's client (stubs/Raygun): nothing is sent anywhere;
// each report, and each unhandled error once attached, is written to the log (standard error).
using System;
using Mindscape.Raygun4Net.Messages;

namespace Mindscape.Raygun4Net
{
	public class RaygunClient
	{
		public static RaygunClient Current { get; private set; }

		public string ApplicationVersion { get; set; }

		public string User { get; set; }

		public RaygunIdentifierMessage UserInfo { get; set; }

		/// <summary>
		/// The API key is ignored here; Raygun4Net sends it with each report to identify the
		/// application to the service.
		/// </summary>
		public static void Attach(string apiKey)
		{
			Current = new RaygunClient();
			AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
				Current.SendInBackground(RaygunMessageBuilder.New.SetExceptionDetails(e.ExceptionObject as Exception).Build());
			Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += (sender, e) =>
				Current.SendInBackground(RaygunMessageBuilder.New.SetExceptionDetails(e.Exception).Build());
		}

		/// <summary>
		/// Writes one line to standard error instead of posting the report to the Raygun service,
		/// as Raygun4Net does.
		/// </summary>
		public void SendInBackground(RaygunMessage message)
		{
			var user = UserInfo?.User ?? User;
			Console.Error.WriteLine("Raygun (stand-in, not sent): version {0}, user {1}, machine {2}: {3}",
				message.Details.Version ?? ApplicationVersion, user, message.Details.MachineName, message.Details.Error.Message);
		}
	}

	public interface IRaygunMessageBuilder
	{
		IRaygunMessageBuilder SetMachineName(string machineName);
		IRaygunMessageBuilder SetClientDetails();
		IRaygunMessageBuilder SetVersion(string version);
		IRaygunMessageBuilder SetUser(RaygunIdentifierMessage user);
		IRaygunMessageBuilder SetExceptionDetails(Exception exception);
		RaygunMessage Build();
	}

	public class RaygunMessageBuilder : IRaygunMessageBuilder
	{
		public static RaygunMessageBuilder New => new RaygunMessageBuilder();

		/// <summary>
		/// This and SetClientDetails add nothing to the message, unlike Raygun4Net, which records
		/// environment and client details.
		/// </summary>
		public IRaygunMessageBuilder SetEnvironmentDetails() => this;

		public IRaygunMessageBuilder SetMachineName(string machineName)
		{
			m_message.Details.MachineName = machineName;
			return this;
		}

		public IRaygunMessageBuilder SetClientDetails() => this;

		public IRaygunMessageBuilder SetVersion(string version)
		{
			m_message.Details.Version = version;
			return this;
		}

		public IRaygunMessageBuilder SetUser(RaygunIdentifierMessage user)
		{
			m_message.Details.User = user;
			return this;
		}

		public IRaygunMessageBuilder SetExceptionDetails(Exception exception)
		{
			m_message.Details.Error.Message = exception?.ToString();
			return this;
		}

		public RaygunMessage Build() => m_message;

		readonly RaygunMessage m_message = new RaygunMessage();
	}
}

namespace Mindscape.Raygun4Net.Messages
{
	public class RaygunMessage
	{
		public RaygunMessageDetails Details { get; set; } = new RaygunMessageDetails();
	}

	public class RaygunMessageDetails
	{
		public RaygunErrorMessage Error { get; set; } = new RaygunErrorMessage();
		public string MachineName { get; set; }
		public string Version { get; set; }
		public RaygunIdentifierMessage User { get; set; }
	}

	public class RaygunErrorMessage
	{
		public string Message { get; set; }
	}

	public class RaygunIdentifierMessage
	{
		public RaygunIdentifierMessage(string user)
		{
			User = user;
		}

		public string User { get; }
	}
}
