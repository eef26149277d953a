using UnityEngine;
namespace ZENTAVIO
{
	/// <summary>
	/// Written and read with JsonUtility by the file provider, so only public fields of
	/// serializable types persist.
	/// </summary>
	[System.Serializable]
	public class PlatformServiceData
	{
		public PlayerProfile playerProfile;

		public CompletedAchievement[] completedAchievements;
		public UserStat[] userStats;
		public LeaderboardEntry[] leaderboardEntries;

		/// <summary>
		/// Initializes a new instance of the <see cref="ZENTAVIO.PlatformServiceData"/> class. Used by serialization library.
		/// </summary>
		public PlatformServiceData(){}


		/// <summary>
		/// Initializes a new instance of the <see cref="ZENTAVIO.PlatformServiceData"/> class and sets profile playerIdentifier.
		/// </summary>
		/// <param name="playerIdentifier">Player identifier.</param>
		public PlatformServiceData(string playerIdentifier){
			// Only the profile is filled in. The arrays stay null until something assigns them.
			playerProfile=new PlayerProfile();
			playerProfile.playerIdentifier=playerIdentifier;
		}
		/// <summary>
		/// Store completed achievement.
		/// </summary>
		[System.Serializable]
		public class CompletedAchievement
		{
			public string achievementIdentifier;

			/// <summary>
			/// Parameterless constructors are kept for deserialization.
			/// </summary>
			public CompletedAchievement(){}
			public CompletedAchievement(string achievementIdentifier)
			{
				this.achievementIdentifier=achievementIdentifier;
			}
		}

		/// <summary>
		/// the information associated with the player of the game
		/// </summary>
		[System.Serializable]
		public class PlayerProfile
		{
			public string playerIdentifier;
			public string userName;

			public PlayerProfile(){}
			public PlayerProfile(string playerIdentifier, string userName){
				this.playerIdentifier=playerIdentifier;
				this.userName=userName;
			}
		}

		/// <summary>
		/// Leaderboard entry of a user.
		/// </summary>
		[System.Serializable]
		public class LeaderboardEntry
		{
			public string playerIdentifier;
			public string leaderboardIdentifier;
			public int score;
			public string playerName;

			public LeaderboardEntry(){}
			public LeaderboardEntry(string playerIdentifier, string leaderboardIdentifier, int score, string playerName){
				
				this.playerIdentifier=playerIdentifier;
				this.leaderboardIdentifier=leaderboardIdentifier;
				this.score=score;
				this.playerName=playerName;
			}
		}
	}
}
