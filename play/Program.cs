// The start: dotnet run --project play -- [--level N] [--seed S], then one command a line on stdin.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		int level = 0, seed = 0;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--level") level = int.Parse(args[++i]);
			else if (args[i] == "--seed") seed = int.Parse(args[++i]);
		}
		Session session = new Session(level, seed, Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null)
			session.Execute(line);
		return 0;
	}
}
