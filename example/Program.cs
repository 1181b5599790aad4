// The start: plays the device's part and no more. It starts the app the way the launcher does, keeps the
// device's data in a folder, then hands each line typed on standard input to the device as a person's input.
using System;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Example
{
	static class Program
	{
		static int Main(string[] args)
		{
			var tv = args.Contains("--tv");
			if (!tv && !args.Contains("--phone"))
			{
				Console.Error.WriteLine("usage: Example --tv|--phone [--data DIR]");
				return 2;
			}
			var dataIndex = Array.IndexOf(args, "--data");
			DeviceHost.SetDataFolder(dataIndex >= 0 && dataIndex + 1 < args.Length ? args[dataIndex + 1] : Path.Combine(Path.GetTempPath(), "tvapp-device"));
			DeviceHost.SetTelevision(tv);
			DeviceHost.Launch(DeviceHost.FindLauncherActivity(typeof(Torbevex.TVApp.Android.Setup).Assembly, tv));
			DeviceHost.WaitIdle();
			Console.WriteLine("ready: screen, click ID, text ID WORDS, key NAME, select ROW ITEM, network on|off, quit");

			while (true)
			{
				Console.Write("> ");
				var line = Console.ReadLine();
				if (line == null)
					return 0;
				var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				var done = true;
				switch (words[0])
				{
				case "quit":
					return 0;
				case "screen":
					Console.WriteLine(DeviceHost.PrintScreen());
					continue;
				case "click" when words.Length > 1:
					done = DeviceHost.Click(string.Join(" ", words.Skip(1)));
					break;
				case "text" when words.Length > 2:
					done = DeviceHost.SetText(words[1], words[2]);
					break;
				case "key" when words.Length > 1:
					done = DeviceHost.Key(words[1]);
					break;
				case "select" when words.Length > 2:
					done = DeviceHost.Select(words[1], words[2]);
					break;
				case "network" when words.Length > 1:
					DeviceHost.SetNetwork(words[1] != "off");
					done = DeviceHost.WaitIdle();
					break;
				default:
					Console.WriteLine("unknown: " + line);
					continue;
				}
				Console.WriteLine(done ? "ok" : "nothing took it");
			}
		}
	}
}
