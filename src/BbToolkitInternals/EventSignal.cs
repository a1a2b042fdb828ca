using System.Collections.Generic;

namespace BbToolkitInternals
{
	/// <summary>
	/// Hands out the numbers of state machine signals. Signals are numbered within their group,
	/// from 1, and the group is kept in the high 16 bits, so numbers never clash across groups.
	/// Defining the same name in the same group again gives the same number.
	/// </summary>
	public static class EventSignal
	{
		static readonly Dictionary<string, int> _signals = new Dictionary<string, int>();
		static readonly Dictionary<int, int> _groupCounts = new Dictionary<int, int>();

		public static int Define(string name, int group)
		{
			string key = group + "/" + name;
			int signal;
			if (_signals.TryGetValue(key, out signal))
			{
				return signal;
			}
			int count;
			_groupCounts.TryGetValue(group, out count);
			_groupCounts[group] = ++count;
			signal = (group << 16) | count;
			_signals.Add(key, signal);
			return signal;
		}
	}
}
