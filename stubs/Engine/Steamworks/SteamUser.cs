// Stand-in for Steamworks.SteamUser and SteamFriends: one signed-in local user; the overlay does nothing.
namespace Steamworks
{
	public static class SteamUser
	{
		private static readonly CSteamID s_localUser = new CSteamID(76561197960265729UL);

		public static CSteamID GetSteamID()
		{
			return s_localUser;
		}
	}

	public static class SteamFriends
	{
		public static void ActivateGameOverlay(string pchDialog)
		{
		}
	}
}
