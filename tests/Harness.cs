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

	// A fresh start; keepPrefs starts again on what the last run saved, as a restart does. The
	// store answers unpaid but for the products the test marks paid.
	public static void Start(bool keepPrefs = false, params string[] paid)
	{
		string prefs = Path.Combine(Path.GetTempPath(), "hexgame-tests-" + Environment.ProcessId + ".prefs");
		if (!keepPrefs && File.Exists(prefs)) File.Delete(prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		EngineLoop.Reset();
		UnityEngine.Purchasing.Store.Reset();
		foreach (string product in paid) UnityEngine.Purchasing.Store.SetPaid(product);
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

	// The shortest wins of the first sixteen levels, as board cells to tap.
	static readonly string[] wins = { "16 8 9 18", "0 1 9 18", "1 2 10 9", "10 2 1 8 0", "0 1 8 9 2 1", "8 16 17 9 8 9", "10 18 9 10 18 17 9", "1 2 10 19 18 10 9 18", "18 9 10 18 17 16", "17 9 2 10 9 10 18 17 9", "9 18 26 19 10 9 18 17 8 9", "8 17 18 26 19 11 4 3 10 11", "8 1 2 3 4 11 3 10 11 19 10", "18 17 16 8 9 18 17 18 9 8 17", "4 11 3 10 11 3 2 9 10 2 1 0", "18 17 25 18 9 17 8 9" };

	// Plays the level on the board to its win, with every berry and within par, and touches the
	// screen once the cottage has spoken. The first cell is touched twice: a touch on the cell of
	// the last level's winning touch is taken once as its release, as a finger would be.
	public static string Win(int level)
	{
		string[] cells = wins[level].Split(' ');
		string played = Run("tap " + cells[0], "wait 0.6");
		foreach (string cell in cells) played += Run("tap " + cell, "wait 0.6");
		return played + Run("wait 12", "tap 56", "wait 3");
	}

	// Start, the loading screen, then the main menu.
	public static void ToMainMenu(bool keepPrefs = false)
	{
		Start(keepPrefs);
		Run("wait 12");
	}
}
