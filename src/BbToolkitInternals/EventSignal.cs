namespace BbToolkitInternals
{
	/// <summary>
	/// Hands out the numbers of state machine signals: each definition gets a number of its own,
	/// with its group in the high 16 bits.
	/// </summary>
	public static class EventSignal
	{
		static int _count;

		public static int Define(string name, int group)
		{
			return (group << 16) | ++_count;
		}
	}
}
