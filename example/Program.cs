// Plays Unity's part: loads the Main Menu, runs frames, clicks each object named on the command line in turn,
// and lets the game settle after each click. The game's log goes to standard output.
using System;
using UnityEngine;

public static class Program
{
	/// <summary>Runs frames until no level is loading and the given number of frames have passed since the last load.</summary>
	public static void Settle(int frames = 200)
	{
		for (int i = 0; i < frames && !EngineHost.quitRequested; i++)
		{
			bool loading = Application.isLoadingLevel;
			EngineHost.Step();
			if (loading)
				i = 0;
		}
	}

	public static int Main(string[] args)
	{
		EngineHost.levelBuilder = level =>
		{
			Console.WriteLine("[level \"" + level + "\" loaded]");
			Levels.Build(level);
		};
		EngineHost.dataPath = Environment.GetEnvironmentVariable("CRAZY_SCIENTIST_DATA") ?? EngineHost.dataPath;
		Console.WriteLine("Data folder: " + Application.persistentDataPath);
		Application.LoadLevel("Main Menu");
		Settle();
		foreach (string name in args)
		{
			if (EngineHost.quitRequested)
				break;
			GameObject target = EngineHost.Find(name);
			if (target == null)
			{
				Console.WriteLine("Nothing named \"" + name + "\" to click");
				return 1;
			}
			Console.WriteLine("> click \"" + name + "\"");
			EngineHost.Click(target);
			Settle();
		}
		Console.WriteLine(EngineHost.quitRequested ? "The game quit." : "The game settled.");
		return 0;
	}
}
