using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Lorvinix.Mobile;

namespace Tests
{
	/// <summary>
	/// The app run as the README runs it: the example program in its own process, started as the
	/// launcher does on a TV or a phone, driven by typed lines, with stubs/Services on this machine.
	/// </summary>
	public sealed class AppRun : IDisposable
	{
		/// <summary>
		/// Starts the app on a new device; the device's endpoint kind is set to Debug first, the
		/// device setting that development tools store.
		/// </summary>
		public static AppRun Start(bool tv, string dataFolder = null, bool debugEndpoints = true)
		{
			LocalServices.Start();
			dataFolder ??= Path.Combine(Path.GetTempPath(), "tvapp-run-" + Guid.NewGuid().ToString("N"));
			if (debugEndpoints)
				TestDevice.SetEndpointKind(dataFolder, ServiceEndpointUtility.EndpointKindDebug);
			return new AppRun(tv, dataFolder);
		}

		public string DataFolder { get; }

		/// <summary>
		/// Hands a line to the device and returns what the program printed for it.
		/// </summary>
		public string Do(string line)
		{
			m_process.StandardInput.WriteLine(line);
			return ReadToPrompt();
		}

		public string Screen() => Do("screen");

		/// <summary>
		/// Prints the screen until it contains the text (the app may still be loading from the services).
		/// </summary>
		public string WaitFor(string text, int seconds = 20)
		{
			var stopwatch = Stopwatch.StartNew();
			string screen;
			while (!(screen = Screen()).Contains(text) && stopwatch.Elapsed.TotalSeconds < seconds)
				Task.Delay(200).Wait();
			return screen;
		}

		/// <summary>
		/// Registers the person with the accounts service (if new), then signs in on the phone intro's
		/// sign-in dialog as a person would; returns the screen after sign-in.
		/// </summary>
		public string SignInOnPhone(string email, string password)
		{
			Register(email, password);
			Do("click introSignInButton");
			Do("text sign_in_email " + email);
			Do("text sign_in_password " + password);
			Do("click button1");
			return WaitFor("MainActivity");
		}

		/// <summary>
		/// Registers the person with the accounts service (if new), then signs in on the TV intro by
		/// code: the code shown is approved as from the person's other device, then Continue.
		/// </summary>
		public string SignInOnTv(string email, string password)
		{
			Register(email, password);
			Do("click Sign In >");
			var stopwatch = Stopwatch.StartNew();
			Match code;
			while (!(code = Regex.Match(Screen(), "guidance_title \"([A-Z0-9]{6})\"")).Success && stopwatch.Elapsed.TotalSeconds < 20)
				Task.Delay(200).Wait();
			Post("auth/activate", "{\"Code\":\"" + code.Groups[1].Value + "\",\"Email\":\"" + email + "\",\"Password\":\"" + password + "\"}");
			WaitFor("\"Continue\"");
			Do("click Continue");
			return WaitFor("MainActivity");
		}

		/// <summary>
		/// Registers a person with the accounts service; an e-mail already registered is left as it is.
		/// </summary>
		public static void Register(string email, string password)
		{
			LocalServices.Start();
			Post("auth/users", "{\"User\":{\"Email\":\"" + email + "\",\"Password\":\"" + password + "\"}}");
		}

		/// <summary>Posts JSON to stubs/Services, as a person or a test would; returns the status code.</summary>
		public static int Post(string path, string json)
		{
			using var client = new HttpClient { BaseAddress = LocalServices.BaseUri };
			using var response = client.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
			return (int)response.StatusCode;
		}

		public void Dispose()
		{
			if (!m_process.HasExited)
			{
				m_process.StandardInput.WriteLine("quit");
				if (!m_process.WaitForExit(10000))
					m_process.Kill(true);
			}
			m_process.Dispose();
		}

		private AppRun(bool tv, string dataFolder)
		{
			DataFolder = dataFolder;
			var start = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			foreach (var argument in new[] { Path.Combine(AppContext.BaseDirectory, "Example.dll"), tv ? "--tv" : "--phone", "--data", dataFolder })
				start.ArgumentList.Add(argument);
			m_process = Process.Start(start);
			m_process.ErrorDataReceived += (s, e) => { lock (Log) Log.AppendLine(e.Data); };
			m_process.BeginErrorReadLine();
			ReadToPrompt();
		}

		private string ReadToPrompt()
		{
			var text = new StringBuilder();
			var reader = m_process.StandardOutput;
			var buffer = new char[1];
			while (true)
			{
				var next = reader.ReadAsync(buffer, 0, 1);
				if (!next.Wait(TimeSpan.FromSeconds(60)) || next.Result == 0)
					throw new InvalidOperationException("The app stopped answering:\n" + text + "\n" + Log);
				text.Append(buffer[0]);
				if (text.Length >= 2 && text[text.Length - 1] == ' ' && text[text.Length - 2] == '>' && (text.Length == 2 || text[text.Length - 3] == '\n'))
					return text.ToString(0, text.Length - 2);
			}
		}

		/// <summary>What the app logged (standard error).</summary>
		public readonly StringBuilder Log = new StringBuilder();

		private readonly Process m_process;
	}
}
