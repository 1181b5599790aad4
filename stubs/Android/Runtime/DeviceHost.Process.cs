// Stand-in for the end of the app's process on the Android device (stubs/Android): an alarm the app set starts it again; not part of the real library.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Android.Runtime
{
	public static partial class DeviceHost
	{
		/// <summary>Set when the app sets an alarm: the device starts the app again at its time, even after the process ended.</summary>
		internal static bool AlarmSet { get; set; }

		/// <summary>
		/// The app ends its process (JavaSystem.Exit). If it set an alarm, the device starts it again: a new process of the
		/// same program, on the same data folder, takes over the person's input and the screen's output; this one ends with it.
		/// </summary>
		internal static void ExitProcess(int status)
		{
			if (!AlarmSet)
				Environment.Exit(status);

			var arguments = Environment.GetCommandLineArgs();
			var start = new ProcessStartInfo(Environment.ProcessPath) { UseShellExecute = false, RedirectStandardInput = true };
			foreach (var argument in Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet" ? arguments : arguments.Skip(1))
				start.ArgumentList.Add(argument);
			Console.Out.Flush();
			var input = Console.In;
			Console.SetOut(TextWriter.Null);
			Console.SetIn(TextReader.Null);
			Console.Error.WriteLine("I/DeviceHost: process ended; the alarm starts the app again");
			var process = Process.Start(start);
			new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null)
					process.StandardInput.WriteLine(line);
				process.StandardInput.Close();
			}).Start();
			process.WaitForExit();
			Environment.Exit(process.ExitCode);
		}
	}
}
