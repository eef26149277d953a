// Stand-in for the Steamworks handle types, callback structs and enums: plain values.
namespace Steamworks
{
	public struct CSteamID
	{
		// Universe public, account type game server, no account.
		public static readonly CSteamID NonSteamGS = new CSteamID((1UL << 56) | (4UL << 52));
		public ulong m_SteamID;
		public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }
		public static explicit operator CSteamID(ulong value) { return new CSteamID(value); }
		public static bool operator ==(CSteamID x, CSteamID y) { return x.m_SteamID == y.m_SteamID; }
		public static bool operator !=(CSteamID x, CSteamID y) { return x.m_SteamID != y.m_SteamID; }
		public override bool Equals(object other) { return other is CSteamID && ((CSteamID)other).m_SteamID == m_SteamID; }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
	}

	public struct SteamAPICall_t
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
		public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y) { return x.m_SteamAPICall == y.m_SteamAPICall; }
		public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y) { return x.m_SteamAPICall != y.m_SteamAPICall; }
		public override bool Equals(object other) { return other is SteamAPICall_t && ((SteamAPICall_t)other).m_SteamAPICall == m_SteamAPICall; }
		public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
	}

	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;
		public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }
	}

	public struct SteamLeaderboardEntries_t
	{
		public ulong m_SteamLeaderboardEntries;
		public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; }
	}

	public struct UGCHandle_t
	{
		/// <summary>
		/// The value is dropped; Steam keeps it in m_UGCHandle, but this handle holds nothing.
		/// </summary>
		public UGCHandle_t(ulong value) { }
	}

	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
		public int m_cDetails;
		public UGCHandle_t m_hUGC;
	}

	public struct LeaderboardFindResult_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public struct LeaderboardScoresDownloaded_t
	{
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LobbyCreated_t
	{
		public EResult m_eResult;
		public ulong m_ulSteamIDLobby;
	}

	public struct LobbyEnter_t
	{
		public ulong m_ulSteamIDLobby;
		public uint m_EChatRoomEnterResponse;
	}

	public enum EChatRoomEnterResponse { k_EChatRoomEnterResponseSuccess = 1 }

	public struct GameLobbyJoinRequested_t
	{
	}

	/// <summary>
	/// Here k_EResultOK is 0, the enum's default, while Steam numbers it 1, so a zeroed
	/// LobbyCreated_t reads as OK.
	/// </summary>
	public enum EResult { k_EResultOK }

	// Steam's value, which LobbyType.Public casts to.
	public enum ELobbyType { k_ELobbyTypePublic = 2 }

	/// <summary>
	/// Descending here and Numeric below are 0, while Steam numbers them 2 and 1.
	/// </summary>
	public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodDescending }

	public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNumeric }

	public enum ELeaderboardDataRequest
	{
		k_ELeaderboardDataRequestGlobal,
		k_ELeaderboardDataRequestGlobalAroundUser,
		k_ELeaderboardDataRequestFriends,
		k_ELeaderboardDataRequestUsers
	}

	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest }
}
