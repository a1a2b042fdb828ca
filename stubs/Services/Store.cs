// Stand-in for the platform's billing service (headless): it answers unpaid; only a test can mark a product paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class Store
	{
		static readonly List<string> s_Paid = new List<string>();

		public static bool HasReceipt(string id)
		{
			return s_Paid.Contains(id);
		}

		// Succeeds only for a product a test marked paid.
		public static bool Purchase(string id)
		{
			bool paid = s_Paid.Contains(id);
			Debug.Log(string.Format("Store: purchase {0}: {1}", id, paid ? "paid" : "not paid"));
			return paid;
		}

		// The products paid for before: none, unless a test marked some.
		public static List<string> Restore()
		{
			Debug.Log(string.Format("Store: restore: {0} purchase(s)", s_Paid.Count));
			return new List<string>(s_Paid);
		}

		// For tests only: nothing in the game or the host calls this.
		public static void SetPaid(string id)
		{
			if (!s_Paid.Contains(id))
				s_Paid.Add(id);
		}

		public static void Reset()
		{
			s_Paid.Clear();
		}
	}
}
