// The host: the console program that does the engine's part for this game's scripts. It registers
// the scenes of the build, loads build index 0 as a player does, runs the player loop and takes
// typed commands, one a line (see Commands).
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		EngineLoop.Boot();
		EngineLoop.Frame();
		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Commands.Run(line);
		}
	}
}
