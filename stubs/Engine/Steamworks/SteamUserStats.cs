// Stand-in for Steamworks.SteamUserStats: achievements kept in memory as set, and per leaderboard each user's highest score.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static readonly HashSet<string> s_achieved = new HashSet<string>();
		private static readonly List<string> s_boardNames = new List<string>();
		// Per board (handle = index + 1): Steam ID -> score, ranked highest first (the only sort the game asks for).
		private static readonly List<Dictionary<ulong, int>> s_boards = new List<Dictionary<ulong, int>>();
		private static readonly Dictionary<ulong, LeaderboardEntry_t[]> s_downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
		private static ulong s_lastDownload;

		// No achievement list is known, so every name exists and reads achieved only once set.
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = s_achieved.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			s_achieved.Add(pchName);
			return true;
		}

		/// <summary>
		/// The sort and display arguments are ignored, whereas Steam creates the board with them.
		/// </summary>
		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			if (!s_boardNames.Contains(pchLeaderboardName))
			{
				s_boardNames.Add(pchLeaderboardName);
				s_boards.Add(new Dictionary<ulong, int>());
			}
			LeaderboardFindResult_t result = new LeaderboardFindResult_t();
			result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)s_boardNames.IndexOf(pchLeaderboardName) + 1);
			result.m_bLeaderboardFound = 1;
			return SteamAPI.Complete(result);
		}

		private static Dictionary<ulong, int> Board(SteamLeaderboard_t hSteamLeaderboard)
		{
			ulong h = hSteamLeaderboard.m_SteamLeaderboard;
			return h >= 1 && h <= (ulong)s_boards.Count ? s_boards[(int)h - 1] : null;
		}

		// Keeps the better (higher) of the stored and the new score; the result of the upload is not reported.
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			Dictionary<ulong, int> board = Board(hSteamLeaderboard);
			if (board == null)
				return SteamAPICall_t.Invalid;
			ulong me = SteamUser.GetSteamID().m_SteamID;
			int old;
			// The upload method and score details are ignored: the higher score is always kept, as
			// with KeepBest in Steam.
			if (!board.TryGetValue(me, out old) || nScore > old)
				board[me] = nScore;
			return SteamAPI.NewCall();
		}

		// Global: ranks nRangeStart..nRangeEnd; around the user: ranks relative to the user's; friends and users: the user alone (no friends).
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			Dictionary<ulong, int> board = Board(hSteamLeaderboard);
			if (board == null)
				return SteamAPICall_t.Invalid;
			CSteamID me = SteamUser.GetSteamID();
			List<LeaderboardEntry_t> ranked = new List<LeaderboardEntry_t>();
			foreach (KeyValuePair<ulong, int> score in board)
			{
				// No details or UGC are stored, so m_cDetails stays 0 and pDetails is never
				// written, while Steam copies up to cDetailsMax details into it.
				LeaderboardEntry_t entry = new LeaderboardEntry_t();
				entry.m_steamIDUser = new CSteamID(score.Key);
				entry.m_nScore = score.Value;
				ranked.Add(entry);
			}
			ranked.Sort((a, b) => b.m_nScore.CompareTo(a.m_nScore));
			int myRank = 0;
			for (int i = 0; i < ranked.Count; i++)
			{
				LeaderboardEntry_t entry = ranked[i];
				entry.m_nGlobalRank = i + 1;
				ranked[i] = entry;
				if (entry.m_steamIDUser == me)
					myRank = i + 1;
			}
			Predicate<LeaderboardEntry_t> keep;
			if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
				keep = e => e.m_nGlobalRank >= nRangeStart && e.m_nGlobalRank <= nRangeEnd;
			else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
				keep = e => myRank > 0 && e.m_nGlobalRank >= myRank + nRangeStart && e.m_nGlobalRank <= myRank + nRangeEnd;
			else
				keep = e => e.m_steamIDUser == me;
			LeaderboardEntry_t[] entries = ranked.FindAll(keep).ToArray();
			s_downloads[++s_lastDownload] = entries;
			LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
			result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(s_lastDownload);
			result.m_cEntryCount = entries.Length;
			return SteamAPI.Complete(result);
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			LeaderboardEntry_t[] entries;
			bool found = s_downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries) && index >= 0 && index < entries.Length;
			pLeaderboardEntry = found ? entries[index] : default(LeaderboardEntry_t);
			return found;
		}
	}
}
