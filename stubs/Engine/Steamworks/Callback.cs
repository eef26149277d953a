// Stand-in for Steamworks.Callback<T>: a registration; no Steam event (overlay, invites) ever arrives.
namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private DispatchDelegate m_Func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T> { m_Func = func };
		}

		public void Unregister()
		{
			m_Func = null;
		}
	}
}
