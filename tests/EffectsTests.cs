using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The per-frame effects of the world in the seasons that show them.
public class EffectsTests
{
	// Premium opens the Christmas theme; chosen, it holds after a restart, and the tree's bauble
	// sets light in turn: one at full colour, the others at half.
	[Fact]
	public void TheChristmasTreesBaubleSetsLightInTurn()
	{
		Harness.Start(false, "premium");
		Harness.Run("wait 12", "click buttonCustomize", "wait 1", "click content/Unlock_Christmas", "quit");
		Harness.Start(true, "premium");
		Harness.Run("wait 12");
		Assert.Equal(Arena.Season.Christmas, Arena.CurrentSeason);
		ParticleEmitter tree = Object.FindObjectOfType<ChristmasBaubles>().GetComponent<ParticleEmitter>();
		var first = new HashSet<Color>();
		for (int i = 0; i < 6; i++)
		{
			Assert.Equal(4, tree.particles.Count(p => Mathf.Max(p.color.r, p.color.g, p.color.b) == 1f));
			first.Add(tree.particles[0].color);
			Harness.Run("wait 0.25");
		}
		Assert.Equal(new[] { new Color(0.5f, 0, 0, 1f), Color.red }, first.OrderBy(c => c.r));
	}
}
