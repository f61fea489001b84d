// The program's start: builds the launch and menu scenes, then reads one typed command per line.
using System;

public static class Program
{
	public static int Main()
	{
		Commands commands = new Commands(Console.Out);
		Game.Register();
		Game.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!commands.Execute(line))
				return 0;
		}
		commands.Execute("quit");
		return 0;
	}
}
