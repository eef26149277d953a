using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace ZENTAVIO
{
	public interface IGameDataProvider
	{
		List<Achievement> GetAchievements();
		List<Leaderboard> GetLeaderboards();
		Dictionary<string,UserStat> GetDefaultStats();
		Dictionary<string,object> GetPSISettings ();
	}
}
