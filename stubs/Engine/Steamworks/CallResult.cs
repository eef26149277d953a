// Stand-in for Steamworks.CallResult<T>: waits for one call; an invalid call completes with an I/O failure.
namespace Steamworks
{
	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate m_Func;
		private ulong m_hAPICall;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T> { m_Func = func };
		}

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null)
				m_Func = func;
			if (m_hAPICall != 0)
				SteamAPI.Await(m_hAPICall, null);
			// Here an invalid handle reports an I/O failure; in Steamworks.NET it never calls
			// back.
			m_hAPICall = (hAPICall == SteamAPICall_t.Invalid ? SteamAPI.Complete(null) : hAPICall).m_SteamAPICall;
			SteamAPI.Await(m_hAPICall, OnResult);
		}

		private void OnResult(object result)
		{
			m_hAPICall = 0;
			if (m_Func != null)
				m_Func(result == null ? default(T) : (T)result, result == null);
		}
	}
}
