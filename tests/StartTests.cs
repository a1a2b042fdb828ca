/*
 * Boots the game and checks that after three frames scene index 1 runs with the profiles and store
 * controller present, and that twelve seconds later the main menu shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartKeepsThePersistentCopiesAndReachesTheMainMenu()
	{
		Harness.Start();
		Harness.Run("frames 3");
		Assert.Equal(1, EngineLoop.CurrentSceneIndex);
		Assert.NotNull(Object.FindObjectOfType<Profiles>());
		Assert.NotNull(IAPController.Instance);

		string shown = Harness.Run("wait 12", "show");
		Assert.Contains("scene: mainLevel", shown);
		Assert.Contains("state: MainMenuState", shown);
		Assert.Contains("stateMainMenu/menu/buttons/buttonStart [button]", shown);
	}
}
