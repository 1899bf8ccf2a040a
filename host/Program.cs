// The host's start: `dotnet run --project host [-- --data DIR] [--steam] [--language NAME]` starts the game at its first scene and reads commands from standard input, one a line;
// --steam runs the game as if the Steam client ran, --language sets that client's game language (Steam's names: english, french, japanese...).
using System;

namespace Wick.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = "data";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length)
				{
					data = args[i + 1];
				}
				else if (args[i] == "--steam")
				{
					SteamManager.Running = true;
				}
				else if (args[i] == "--language" && i + 1 < args.Length)
				{
					SteamManager.Language = args[i + 1];
				}
			}
			Game game = new Game(data);
			game.Start();
			string line;
			while ((line = Console.ReadLine()) != null && game.Run(line))
			{
			}
			return 0;
		}
	}
}
