// The host's part of the scene files of the other scenes of the build.
using UnityEngine;

public static partial class Scenes
{
	static void Credits(bool embedded) { }
	static void EndGameCredits() { }
	static void DemoEnd() { }
	static void LanguagePicker() { }
	static void SiteLockNotice() { }
}
