using UnityEngine;
using Xunit;
public class ScratchOther
{
	static int Locks() { return (int)typeof(GameController).GetField("inputLocks", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null); }
	[Fact]
	public void Probe()
	{
		string s = "";
		Harness.ToMainMenu();
		s += "menu " + Locks() + "\n";
		Harness.Run("key BackQuote");
		s += "open " + Locks() + "\n";
		Harness.Run("type list", "type backstage", "type stars", "type frontstage");
		s += "typed " + Locks() + "\n";
		Harness.Run("key BackQuote");
		s += "closed " + Locks() + "\n";
		System.IO.File.WriteAllText("/tmp/oth.out", s);
	}
}
