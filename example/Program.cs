// Starts the game: the engine stand-in runs the scene "base", which fades into "playing" (or opens
// the scene named as the argument), then frames of 1/60 s run as typed commands say.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host host = new Host();
		host.Start(args.Length > 0 ? args[0] : null);
		string line;
		while (!host.Quit && (line = Console.ReadLine()) != null)
			host.Execute(line);
	}
}
