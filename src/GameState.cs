/*
 * Holds game-wide settings and scene references and exposes them through the static Instance,
 * which Awake sets to the most recently awakened object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameState : MonoBehaviour {

	public bool versionChecking = true;
		
	public string updateCheckUrl = string.Empty;
	public const float inputRecover = 0.25f;
	public const float inputTolerance = 0.0001f;

	public string versionString
	{
		get
		{
			return VersionInfo.BundleVersion;
		}
	}

	public TextMesh updateText;
	public TextMesh version;
	public TextMesh versionShadow;

	public List<MonoBehaviour> nonMobileBehaviours;
	public bool FirstTimeRun;
	public Renderer flag;
	public static GameState Instance { get; private set; }

	void Awake()
	{
		// Each Awake overwrites Instance; GameStateInit depends on it being set during
		// Instantiate.
		Instance = this;
	}
}
