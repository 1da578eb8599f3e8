// The start: boots the app on a data folder, runs its frames and takes typed taps.
using System;
using System.Globalization;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		int at = Array.IndexOf(args, "--data");
		if (at < 0 || at + 1 >= args.Length)
		{
			Console.Error.WriteLine("usage: dotnet run --project player -- --data DIR");
			return 2;
		}
		var player = new Player(Path.GetFullPath(args[at + 1]));
		player.Boot();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			player.Run(line);
		}
		return 0;
	}
}
