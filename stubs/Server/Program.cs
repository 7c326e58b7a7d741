// Stand-in for the game's backend server: the program that runs it on loopback (dotnet run --project stubs/Server [-- --url URL] [--seed FILE] [--version V]).
using System;
using System.IO;
using System.Threading;

static class ServerMain
{
	static int Main(string[] args)
	{
		string url = null, seed = null, version = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--url") url = args[i + 1];
			else if (args[i] == "--seed") seed = args[i + 1];
			else if (args[i] == "--version") version = args[i + 1];
		}
		if (url == null)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "ServerURL.txt");
			if (!File.Exists(file)) { Console.Error.WriteLine("no --url and no " + file); return 1; }
			url = File.ReadAllText(file).Trim();
		}
		GameServer.Start(url, seed);
		if (version != null) GameServer.Version = version;
		Console.WriteLine("game server listening on " + url + (seed != null ? " (seed " + seed + ")" : string.Empty));
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}
}
