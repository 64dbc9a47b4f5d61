// The host's part: registers the scenes (built in code), loads the one named on the command line,
// runs the frame loop and reads one typed command per line.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
	const string Help = "commands: touch NAME | click LABEL | key KEYCODE | wait SECONDS | show | net on|off | quit";

	/// <summary>
	/// Main registers the scenes, rejects anything but one registered scene name with exit code 1,
	/// loads that scene and runs 0.1 seconds so its first frames settle before help is printed. It
	/// then handles lines until quit is requested or input ends.
	/// </summary>
	public static int Main(string[] args)
	{
		Scenes.Register();
		if (args.Length != 1 || !Scenes.Names.Contains(args[0]))
		{
			Console.WriteLine("usage: dotnet run --project example -- " + string.Join("|", Scenes.Names));
			return 1;
		}
		Host.LoadScene(args[0]);
		Host.Run(0.1f);
		Console.WriteLine(Help);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Echoes piped commands so the output reads as a transcript, with each command above
			// its result.
			if (Console.IsInputRedirected)
			{
				Console.WriteLine("> " + line);
			}
			Command(line.Trim());
		}
		return 0;
	}

	public static void Command(string line)
	{
		// Splits at the first space only, so "click Buy now" gives the verb "click" and the
		// argument "Buy now".
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		KeyCode key;
		float seconds;
		switch (verb)
		{
			case "":
				return;
			case "touch":
				Host.Touch(arg);
				Host.Run(0.1f);
				return;
			case "click":
				Host.Click(arg);
				Host.Run(0.1f);
				return;
			case "key":
				if (!Enum.TryParse(arg, out key))
				{
					Console.WriteLine("keys: " + string.Join(" ", Enum.GetNames(typeof(KeyCode))));
					return;
				}
				Host.PressKey(key);
				Host.Run(0.1f);
				return;
			case "wait":
				if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				{
					// Steps whole frames, sleeping one frame of real time each, until the total
					// reaches the request. With a FrameTime of 0.1, "wait 0.25" steps at t = 0,
					// 0.1 and 0.2, three frames (0.3 s). Zero or a negative value steps nothing.
					for (float t = 0; t < seconds; t += Host.FrameTime)
					{
						Thread.Sleep((int)(Host.FrameTime * 1000));
						Host.Step(Host.FrameTime);
					}
					return;
				}
				break;
			case "show":
				Console.Write(Host.Show());
				return;
			case "net":
				if (arg == "on" || arg == "off")
				{
					Host.SetNet(arg == "on");
					return;
				}
				break;
			case "quit":
				Host.QuitRequested = true;
				return;
		}
		// Reached by an unknown verb and by an unparsable wait or net argument.
		Console.WriteLine(Help);
	}
}
