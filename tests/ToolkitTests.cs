/*
 * Drives the tween runner, the message bus and the object pool directly, stepping the engine loop
 * by frame counts or sending messages. It then checks the callbacks, the listener order and the
 * reuse of pooled instances.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The maker's toolkit as the jobs lean on it: tweens, messages and the object pool.
public class ToolkitTests
{
	[Fact]
	public void ATweenRunsFromZeroToOneInItsTimeEndsWithItsTargetAndASingleTagReplacesIt()
	{
		Harness.ToMainMenu();
		var target = new GameObject("target");
		var seen = new List<float>();
		object ended = null;
		BBJuice.Juice(target, t => seen.Add(t), 0.5f, BBJuice.Options.TweenCubicOut().Single("move").CallbackEnd(o => ended = o));
		Assert.Contains(BBJuice.Instance.juices, j => j.identifier == "move");
		// After 20 frames the half-second tween has not ended; 15 more frames finish it. Its first
		// sample is 0, its last is 1, and its tagged entry is gone.
		EngineLoop.Run(20);
		Assert.Null(ended);
		EngineLoop.Run(15);
		Assert.Same(target, ended);
		Assert.Equal(0f, seen[0]);
		Assert.Equal(1f, seen[seen.Count - 1]);
		Assert.DoesNotContain(BBJuice.Instance.juices, j => j.identifier == "move");

		bool firstEnded = false;
		// A second tween with the same single tag, started five frames in, replaces the first, so
		// the first one's end callback never runs.
		BBJuice.Juice(target, t => { }, 0.5f, BBJuice.Options.Single("move").CallbackEnd(o => firstEnded = true));
		EngineLoop.Run(5);
		BBJuice.Juice(target, t => { }, 0.1f, BBJuice.Options.Single("move"));
		EngineLoop.Run(60);
		Assert.False(firstEnded);
	}

	[Fact]
	public void MessagesReachListenersByPriorityAndARemovalDuringDeliveryKeepsTheRest()
	{
		Harness.Start();
		var heard = new List<string>();
		System.Action<MessageLostBerry> low = null, high = null, last = null;
		low = m => heard.Add("low");
		// The listener with priority 5 runs first and removes the priority-0 listener during
		// delivery; the -1 listener still hears the message.
		high = m => { heard.Add("high"); Messenger.RemoveListener(low); };
		last = m => heard.Add("last");
		Messenger.AddListener(low, 0);
		Messenger.AddListener(high, 5);
		Messenger.AddListener(last, -1);
		MessageLostBerry.Send(true);
		Assert.Equal(new[] { "high", "last" }, heard);
		// The listeners are removed so they do not hear messages sent by later tests.
		Messenger.RemoveListener(high);
		Messenger.RemoveListener(last);
	}

	[Fact]
	public void TheFactoryPoolsWhatItSpawnsAndTellsItOfSpawnAndRecycle()
	{
		Harness.ToMainMenu();
		Wisp.instance.flareColor = Color.red;
		// The flare colour set beforehand is applied to the spawned particles. After recycling,
		// the object is inactive, and the next spawn hands back the same object reactivated.
		GameObject flare = ObjectFactory.Prefetch("FlareGlow").Spawn();
		Assert.Equal(Color.red, flare.GetComponentInChildren<ParticleSystem>().startColor);
		ObjectFactory.Recycle(flare);
		Assert.False(flare.activeSelf);
		Assert.Same(flare, ObjectFactory.Prefetch("FlareGlow").Spawn());
		Assert.True(flare.activeSelf);
	}
}
