using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would and plays it by typed commands, one a line:
/// dotnet run --project example -- [--data DIR]. The data folder (saves and settings) is DIR, else
/// the GAME_DATA environment variable, else ./data.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("GAME_DATA");
		int option = Array.IndexOf(args, "--data");
		if (option >= 0 && option + 1 < args.Length)
		{
			data = args[option + 1];
		}
		data = Path.GetFullPath(string.IsNullOrEmpty(data) ? "data" : data);
		Directory.CreateDirectory(data);

		Scenes.Register(data);
		EngineHost.LoadScene(0);
		Commands commands = new Commands(Console.Out);
		commands.Execute("wait 1");
		commands.Execute("look");
		while (true)
		{
			if (!Console.IsInputRedirected)
			{
				Console.Write("> ");
			}
			string line = Console.ReadLine();
			if (line == null)
			{
				break;
			}
			if (Console.IsInputRedirected)
			{
				Console.WriteLine("> " + line);
			}
			try
			{
				if (!commands.Execute(line))
				{
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
	}
}
