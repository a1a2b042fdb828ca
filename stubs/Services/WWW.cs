// Stand-in for the Unity engine's WWW and the registration server behind it (headless): no connection is opened; the server refuses every request at once.
using System;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		readonly string m_Url;
		readonly string m_Error;

		public WWW(string url)
		{
			m_Url = url;
			m_Error = "Cannot connect to destination host: the server refused the connection";
			Debug.Log(string.Format("WWW: {0}: refused", url));
		}

		public string url
		{
			get { return m_Url; }
		}

		// The refused request has no body.
		public string text
		{
			get { return string.Empty; }
		}

		public string error
		{
			get { return m_Error; }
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
