// Stand-in for Steamworks.SteamMatchmaking: lobbies are unavailable (invalid calls, no data).
namespace Steamworks
{
	public static class SteamMatchmaking
	{
		/// <summary>
		/// This stub always returns SteamAPICall_t.Invalid, so no lobby result ever arrives; Steam
		/// returns a handle whose result comes later.
		/// </summary>
		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
		{
			return SteamAPICall_t.Invalid;
		}

		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
		{
			return SteamAPICall_t.Invalid;
		}

		public static void LeaveLobby(CSteamID steamIDLobby)
		{
		}

		public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
		{
			return false;
		}

		public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
		{
			return "";
		}

		public static void SetLobbyGameServer(CSteamID steamIDLobby, uint unGameServerIP, ushort unGameServerPort, CSteamID steamIDGameServer)
		{
		}

		public static bool GetLobbyGameServer(CSteamID steamIDLobby, out uint punGameServerIP, out ushort punGameServerPort, out CSteamID psteamIDGameServer)
		{
			punGameServerIP = 0;
			punGameServerPort = 0;
			psteamIDGameServer = new CSteamID(0);
			return false;
		}
	}
}
