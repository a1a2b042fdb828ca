// Stand-in for the Unity engine's WWW and the registration server behind it (headless): no connection is opened; the server refuses every request at once.
using System;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public WWW(string url)
		{
			Debug.Log(string.Format("WWW: {0}: refused", url));
		}

		// The refused request has no body.
		public string text
		{
			get { return string.Empty; }
		}

		// Done at once: a coroutine that yields it does not wait on it.
		public override bool keepWaiting
		{
			get { return false; }
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}
	}
}
