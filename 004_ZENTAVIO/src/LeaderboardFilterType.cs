using UnityEngine;

namespace ZENTAVIO
{
	/// <summary>
	/// Which entries of a leaderboard to get.
	/// </summary>
	public enum LeaderboardFilterType{
		/// <summary>
		/// All entries.
		/// </summary>
		Global,
		/// <summary>
		/// Entries around the user's own entry.
		/// </summary>
		GlobalAroundUser,
		/// <summary>
		/// Only the entries of the user's friends.
		/// </summary>
		Friends,
		/// <summary>
		/// Only the user's own entry.
		/// </summary>
		UserOnly
	}
}
