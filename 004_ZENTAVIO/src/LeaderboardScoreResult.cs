using UnityEngine;

namespace ZENTAVIO
{
	/// <summary>
	/// Results of the post score method for a Leaderboard.
	/// </summary>
	public enum LeaderboardScoreResult{
		/// <summary>
		/// The score is successfully posted.
		/// </summary>
		Success,
		/// <summary>
		/// The leaderboard with the given identifier was not found.
		/// </summary>
		LeaderboardNotFound,
		/// <summary>
		/// The given filter type is not supported.
		/// </summary>
		UnsupportedFilterType,
		/// <summary>
		/// The user or entry for the user was not yet created.
		/// </summary>
		PlayerNotFound,
		/// <summary>
		/// The request failed before the leaderboard was asked.
		/// </summary>
		Exception
	}
}
