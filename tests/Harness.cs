// Starts the program as the README's start command does (the host's scenes, build index 0) on a
// fresh engine and its own player prefs file, and drives it with the host's typed commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	static StringWriter output;

	// A fresh start; keepPrefs starts again on what the last run saved, as a restart does.
	public static void Start(bool keepPrefs = false)
	{
		string prefs = Path.Combine(Path.GetTempPath(), "hexgame-tests.prefs");
		if (!keepPrefs && File.Exists(prefs)) File.Delete(prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		EngineLoop.Reset();
		UnityEngine.Purchasing.Store.Reset();
		output = new StringWriter();
		Console.SetOut(output);
		Scenes.Register();
		EngineLoop.Boot();
		EngineLoop.Frame();
	}

	// Runs typed commands and returns what they printed, the log included.
	public static string Run(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string command in commands) Commands.Run(command);
		return output.ToString().Substring(from);
	}

	// Start, the loading screen, then the main menu.
	public static void ToMainMenu(bool keepPrefs = false)
	{
		Start(keepPrefs);
		Run("wait 12");
	}
}
