// Stand-in for Steamworks.SteamAPI: call results are queued and delivered on the next RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		private static ulong s_lastCall;
		private static List<KeyValuePair<ulong, object>> s_done = new List<KeyValuePair<ulong, object>>();
		private static readonly Dictionary<ulong, Action<object>> s_waiting = new Dictionary<ulong, Action<object>>();

		internal static SteamAPICall_t NewCall()
		{
			return new SteamAPICall_t(++s_lastCall);
		}

		// A new call whose result (null: I/O failure) arrives on the next RunCallbacks.
		internal static SteamAPICall_t Complete(object result)
		{
			SteamAPICall_t call = NewCall();
			s_done.Add(new KeyValuePair<ulong, object>(call.m_SteamAPICall, result));
			return call;
		}

		internal static void Await(ulong call, Action<object> handler)
		{
			if (handler == null)
				s_waiting.Remove(call);
			else
				s_waiting[call] = handler;
		}

		// Results completed before this run are handed to their waiting call results; those nobody waits for are dropped.
		public static void RunCallbacks()
		{
			List<KeyValuePair<ulong, object>> done = s_done;
			s_done = new List<KeyValuePair<ulong, object>>();
			foreach (KeyValuePair<ulong, object> d in done)
			{
				Action<object> handler;
				if (s_waiting.TryGetValue(d.Key, out handler))
				{
					s_waiting.Remove(d.Key);
					handler(d.Value);
				}
			}
		}
	}
}
