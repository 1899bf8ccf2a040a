// The host's start: `dotnet run --project host [-- --data DIR]` starts the game at its first scene and reads commands from standard input, one a line.
using System;

namespace Wick.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = "data";
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--data")
				{
					data = args[i + 1];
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
