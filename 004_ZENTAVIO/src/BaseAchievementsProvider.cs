using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZENTAVIO
{  
  // Base class that can be extended by platform-specific Achievements implementations.
  // This base class defines an interface for a bare-platform service to implement to 
  // integrate its Achievements implementation into the PSI framework.   
  public class BaseAchievementsProvider : BasePlatformServiceProvider 
  {
    // Public Facing Interface:
    
    // Returns all registered Achievements.
    public List<Achievement> Achievements
    {
      get
      {
        return this.achievementsList;
      }
    }
    
    // Protected Interface:

    // Registered Achievement definitions.
    private List<Achievement> achievementsList = new List<Achievement>();

    // Cached data of player achievements completion states (by player identifier).
    // Key = PlayerIdentifier, Value = List of completed achievements identifiers.
    private Dictionary<string, List<string>> completedAchievements = new Dictionary<string, List<string>>();
    
    // Get the cached data of player achievements completion states (by player identifier).
    // PlayerIdentifier(key), CompletedAchievements IDs(value).
    protected Dictionary<string, List<string>> CompletedAchievements
    {
      get
      {
        return this.completedAchievements;
      }
    }

    // Load the registered achievement data with the platform. This allows the
    // platform specific implementation to initialize any local data with data
    // from a remote platform.
    //
    // Param[forceReload] - Forces the online platform (or Data Provider) to reload the data.
    protected override IEnumerator LoadDataAsyncRoutine(System.Action<bool> onFinishedLoading, bool forceReload = false)
    {
      // Loading goes ahead only when the instance, its platform service and its game data provider
      // all exist. Otherwise the callback gets false and nothing is loaded.
      if (PSI.InternalInstance == null || PSI.InternalInstance != null && PSI.InternalInstance.PlatformService == null || PSI.InternalInstance != null && PSI.InternalInstance.GameDataProvider == null)
      {
        // There is no platform service to load data from.
        onFinishedLoading(false);
        yield break;
      }

      // Definitions are merged by identifier, and an identifier already registered keeps its first
      // definition, so reloading never adds duplicates. Any exception while reading definitions is
      // swallowed and loading goes on with whatever was merged.
      try
      {
        List<Achievement> achievementDefinitions = PSI.InternalInstance.GameDataProvider.GetAchievements();
        if (achievementDefinitions != null)
        {
          foreach (Achievement achievement in achievementDefinitions)
          {
            if (Achievements.Find(x => x.identifier == achievement.identifier) == null)
            {
              Achievements.Add(achievement);
            }
          }
        }
      }
      catch {}
      
      BasePlatformServiceDataProvider dataFileProvider = PSI.InternalInstance.PlatformService.GetPlatformServiceDataProvider();
      if (dataFileProvider == null)
      {
        // No platform data file provider to load data from.
        onFinishedLoading(false);
        yield break;
      }

      BasePlayerProfileProvider playerProfile = PSI.InternalInstance.PlayerProfile;
      if (playerProfile == null)
      {
        // No player profile information available.
        onFinishedLoading(false);
        yield break;
      }

      // Load achievement data for each player.
      string[] playerIndentifiers = playerProfile.GetPlayerIdentifiersList();
      for (int i = 0; i < playerIndentifiers.Length; i++)
      {
        string playerIndentifier = playerIndentifiers[i];
        PlatformServiceData dataFile = null;
        bool isGettingData = true;
        // The yielded call may finish before its callback runs. The flag loop below waits a frame
        // at a time until the callback has set the data file.
        yield return dataFileProvider.GetDataAsync(playerIndentifier, delegate(PlatformServiceData data) {
          isGettingData = false;
          dataFile = data;
        }, forceReload);
        while(isGettingData)
        {
          yield return null;
        }

        // Are there any achievements in this data file?
        if (dataFile != null && dataFile.completedAchievements != null)
        {
          // Loaded identifiers are merged into the cache, not swapped in. Identifiers already
          // unlocked locally stay, and duplicates are skipped.
          if (!CompletedAchievements.ContainsKey(playerIndentifier))
          {
            CompletedAchievements.Add(playerIndentifier, new List<string>());
          }

          List<string> achievementsList = CompletedAchievements[playerIndentifier];
          foreach (PlatformServiceData.CompletedAchievement completedAchievement in dataFile.completedAchievements)
          {          
            if (!achievementsList.Contains(completedAchievement.achievementIdentifier))
            {
              achievementsList.Add(completedAchievement.achievementIdentifier);
            }
          }
        }
      }
      
      // We are done with loading the achievement data.
      onFinishedLoading(true);
    }
    
    // Saves the state of the achievement data with the platform. 
    //
    // Param[flush] - If set to true, the data will be written remotely as soon as possible.
    protected override IEnumerator SaveDataAsyncRoutine(System.Action<bool> onFinishedSaving, bool flush = false)
    {    
      if (PSI.InternalInstance == null || PSI.InternalInstance != null && PSI.InternalInstance.PlatformService == null)
      {
        // We have no data to save (no achievement data).
        onFinishedSaving(false);
        yield break;
      }

      BasePlatformServiceDataProvider dataFileProvider = PSI.InternalInstance.PlatformService.GetPlatformServiceDataProvider();
      if (dataFileProvider == null)
      {
        // We have no data provider we can save our data with.
        onFinishedSaving(false);
        yield break;
      }

      BasePlayerProfileProvider playerProfile = PSI.InternalInstance.PlayerProfile;
      if (playerProfile == null)
      {
        // No player profile information available.
        onFinishedSaving(false);
        yield break;
      }

      // Save achievement data for each player.
      string[] playerIndentifiers = playerProfile.GetPlayerIdentifiersList();
      for (int i = 0; i < playerIndentifiers.Length; i++)
      {
        // Get the data that was already in the data file.
        string playerIndentifier = playerIndentifiers[i];
        // A player with no cache entry is skipped, so their stored data file keeps its achievement
        // list untouched.
        if (CompletedAchievements.ContainsKey(playerIndentifier))
        {
          PlatformServiceData dataFile = null;
          bool isGettingData = true;
          yield return dataFileProvider.GetDataAsync(playerIndentifier, delegate(PlatformServiceData data) {
            isGettingData = false;
            dataFile = data;
          });
          while(isGettingData)
          {
            yield return null;
          }

          if (dataFile == null)
          {
            // No data file to write this player's achievements into.
            continue;
          }

          // The cache is the source of truth here. The file's completed list is replaced wholesale
          // by the cached identifiers.
          List<PlatformServiceData.CompletedAchievement> achievementsList = new List<PlatformServiceData.CompletedAchievement>();
          List<string> completedAchievementsList = CompletedAchievements[playerIndentifier];
          for (int j = 0; j < completedAchievementsList.Count; j++)
          {
            achievementsList.Add(new PlatformServiceData.CompletedAchievement(completedAchievementsList[j]));
          }
          dataFile.completedAchievements = achievementsList.ToArray();
        
          // Without flush, only the data file object is updated and nothing is written remotely.
          if (flush)
          {
            yield return dataFileProvider.SaveDataAsync(playerIndentifier, delegate(bool success) {
              // We ignore the result for now.
            }); 
          }
        }
      }

      onFinishedSaving(true);
    }
    
    // Is the achievement completed for this player?
    //
    // Param[playerIdentifier] - The player identifier who we track achievement progress for.
    // Param[achievementIdentifier] - The achievement identifier to get status for. It can either be a Flag or Integer achievement typed achievement.
    // Param[completed] - Whether the achievement has been completed or not.
    //
    // Returns true if we successfully retrieved the boolean out parameter.
    public virtual bool TryGetAchievementCompleted(string playerIdentifier, string achievementIdentifier, out bool completed)
    {
      // Unregistered players, empty identifiers and players with no cache entry all return false
      // with completed set to false.
      if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
      {
        completed = false;
        return false;
      }

      if (string.IsNullOrEmpty(achievementIdentifier))
      {
        completed = false;
        return false;
      }
        
      if (!CompletedAchievements.ContainsKey(playerIdentifier))
      {
        // No such player to have completed any achievements.
        completed = false;
        return false;
      }

      // See if the completed achievements contains this achievement.
      List<string> achievementsList = CompletedAchievements[playerIdentifier];
      // Completion is read from the local cache only. True means the cache held an entry for this
      // player, whatever the answer is.
      string foundCompletedAchievement = achievementsList.Find(x => x == achievementIdentifier);
      completed = foundCompletedAchievement != null;
      return true;
    }
    
    // Completes a single achievement.
    //
    // Param[playerIndentifier] - The player identifier we want to report achievement progress for.
    // Param[achievement] - The definition of the achievement we want to complete.
    protected virtual void CompleteAchievement(string playerIdentifier, Achievement achievement)
    {
      if (!CompletedAchievements.ContainsKey(playerIdentifier))
      {
        CompletedAchievements.Add(playerIdentifier, new List<string>());
      }
      
      List<string> achievementsList = CompletedAchievements[playerIdentifier];
      // The save is started only on the first unlock. Repeat calls for an already completed
      // achievement do nothing, so they are cheap.
      if (!achievementsList.Contains(achievement.identifier))
      {
        // Unlock the achievement the first time.
        achievementsList.Add(achievement.identifier);

        // Save the completed achievement state remotely.
        PSI.StartCoroutinePSI(SaveDataAsyncRoutine(delegate(bool success) {}, true));
      }
    }
    
    // Gets the progress of an integer achievement.
    //
    // Param[playerIdentifier] - The player to get the integer achievement progress for.
    // Param[achievementIdentifier] - The identifier for the integer achievement progress we want to get.
    // Param[outValue] - The integer achievement progress.
    //
    // Returns true if we successfully retrieved the integer out parameter.
    public virtual bool GetIntegerAchievement(string playerIdentifier, string achievementIdentifier, out int outValue)
    {
      if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
      {
        outValue = 0;
        return false;
      }

      if (string.IsNullOrEmpty(achievementIdentifier))
      {
        outValue = 0;
        return false;
      }

      Achievement foundAchievement = GetPSIAchievement(achievementIdentifier);
      if (foundAchievement == null)
      {
        // We have no definition for this achievement.
        outValue = 0;
        return false;
      }
      
      if(PSI.Instance == null)
      {
        outValue = 0;
        return false;
      }

      BaseUserStatsProvider userStats = PSI.Instance.UserStats;
      if (userStats == null)
      {
        // We have no user stats provider to update stats to report earned achievements.
        outValue = 0;
        return false;
      }

      // Progress is read from the stat named by the definition, not from the achievement itself.
      string statIdentifier = foundAchievement.progressStat;
      return userStats.TryGetInteger(playerIdentifier, statIdentifier, out outValue);
    }

    // Gets the progress of a float achievement.
    //
    // Param[playerIdentifier] - The player to get the integer achievement progress for.
    // Param[achievementIdentifier] - The identifier for the float achievement progress we want to get.
    // Param[outValue] - The float achievement progress.
    //
    // Returns true if we successfully retrieved the float out parameter.
    public virtual bool GetFloatAchievement(string playerIdentifier, string achievementIdentifier, out float outValue)
    {
      if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
      {
        outValue = 0.0f;
        return false;
      }

      if (string.IsNullOrEmpty(achievementIdentifier))
      {
        outValue = 0.0f;
        return false;
      }

      Achievement foundAchievement = GetPSIAchievement(achievementIdentifier);
      if (foundAchievement == null)
      {
        // We have no definition for this achievement.
        outValue = 0.0f;
        return false;
      }
      
      if(PSI.Instance == null)
      {
        outValue = 0.0f;
        return false;
      }

      BaseUserStatsProvider userStats = PSI.Instance.UserStats;
      if (userStats == null)
      {
        // We have no user stats provider to update stats to report earned achievements.
        outValue = 0.0f;
        return false;
      }
      
      string statIdentifier = foundAchievement.progressStat;
      return userStats.TryGetFloat(playerIdentifier, statIdentifier, out outValue);
    }

    // Complete a boolean type achievement.
    //
    // Param[playerIdentifier] - The player to complete the boolean achievement for.
    // Param[achievementIdentifier] - The achievement identifier to complete.
    //
    // Returns true if we successfully were able to complete the boolean achievement.
    public virtual bool CompleteBooleanAchievement(string playerIdentifier, string achievementIdentifier)
    {
      if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
      {
        return false;
      }
      
      if (string.IsNullOrEmpty(achievementIdentifier))
      {
        return false;
      }

      Achievement foundAchievement = GetPSIAchievement(achievementIdentifier);
      if (foundAchievement == null)
      {
        // We have no achievement to look up progress for.
        return false;
      }

      if (!foundAchievement.IsBooleanAchievement)
      {
        // The requested achievement to make progress on isn't a boolean achievement.
        return false;
      }
      
      if(PSI.Instance == null)
      {
        return false;
      }

      CompleteAchievement(playerIdentifier, foundAchievement);
      return true;
    }
    
    // Set the integer achievement progress for the specified player.
    //
    // Param[playerIdentifier] - The player we submit the progress for.
    // Param[achievementIdentifier] - The achievement identifier to check the progress for.
    // Param[newValue] - The integer value we want to submit for the current player.
    //
    // Returns true if we successfully submitted the integer progress to the server.
    public virtual bool SetIntegerAchievement(string playerIdentifier, string achievementIdentifier, int newValue)
    {    
      if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
      {
        return false;
      }

      if (string.IsNullOrEmpty(achievementIdentifier))
      {
        return false;
      }
    
      Achievement foundAchievement = GetPSIAchievement(achievementIdentifier);
      if (foundAchievement == null)
      {
        // We have no achievement to look up progress for.
        return false;
      }
      
      if(PSI.Instance == null)
      {
        return false;
      }      

      BaseUserStatsProvider userStats = PSI.Instance.UserStats;
      if (userStats == null)
      {
        // We have no user stats provider to update stats to report earned achievements.
        return false;
      }
      
      // Clamp the min integer value of this achievement.
      if (newValue < foundAchievement.minIntegerValue)
      {
        newValue = foundAchievement.minIntegerValue;
      }
      
      // Get the current stat value for this achievement.
      string statIdentifier = foundAchievement.progressStat;
      // This starting value is overwritten by the out parameter of TryGetInteger, whatever that
      // call returns.
      int currentStatValue = foundAchievement.minIntegerValue;
      bool foundStat = userStats.TryGetInteger(playerIdentifier, statIdentifier, out currentStatValue);

      bool userStatsSuccess = false;
      
      // The stat only ever increases. A lower or equal value is not written, and the method then
      // returns false even though the call was valid.
      if (currentStatValue < newValue)
      {
        // Only bother to submit if we have to.
        userStatsSuccess = userStats.SetInteger(playerIdentifier, statIdentifier, newValue);
      }
      
      // Check to see if we have earned the achievement, if we have then report it complete to the server.
      if (currentStatValue >= foundAchievement.maxIntegerValue || newValue >= foundAchievement.maxIntegerValue)
      {
        CompleteAchievement(playerIdentifier, foundAchievement);
      }
      
      return userStatsSuccess;
    }
    
    // Set the float achievement progress for the specified player.
    //
    // Param[playerIdentifier] - The player we submit the progress for.
    // Param[achievementIdentifier] - The achievement identifier to check the progress for.
    // Param[newValue] - The float value we want to submit for the current player.
    //
    // Returns true if we successfully submitted the float progress to the server.
    public virtual bool SetFloatAchievement(string playerIdentifier, string achievementIdentifier, float newValue)
    {
      if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
      {
        return false;
      }

      if (string.IsNullOrEmpty(achievementIdentifier))
      {
        return false;
      }
    
      Achievement foundAchievement = GetPSIAchievement(achievementIdentifier);
      if (foundAchievement == null)
      {
        // We have no achievement to look up progress for.
        return false;
      }
      
      if(PSI.Instance == null)
      {
        return false;
      }

      BaseUserStatsProvider userStats = PSI.Instance.UserStats;
      if (userStats == null)
      {
        // We have no user stats provider to update stats to report earned achievements.
        return false;
      }
      
      // Clamp the min float value of this achievement.
      if (newValue < foundAchievement.minFloatValue)
      {
        newValue = foundAchievement.minFloatValue;
      }
      
      // Get the current stat value for this achievement.
      string statIdentifier = foundAchievement.progressStat;
      // This starting value is overwritten by the out parameter of TryGetFloat.
      float currentStatValue = foundAchievement.minFloatValue;
      bool foundStat = userStats.TryGetFloat(playerIdentifier, statIdentifier, out currentStatValue);

      bool userStatsSuccess = false;
      
      // As with integers, the stat only moves upward, and a non-increasing value returns false.
      if (currentStatValue < newValue)
      {
        // Only bother to submit if we have to.
        userStatsSuccess = userStats.SetFloat(playerIdentifier, statIdentifier, newValue);
      }
      
      // Check to see if we have earned the achievement, if we have then report it complete to the server.
      if (currentStatValue >= foundAchievement.maxFloatValue || newValue >= foundAchievement.maxFloatValue)
      {
        CompleteAchievement(playerIdentifier, foundAchievement);
      }

      return userStatsSuccess;
    }
    
    // Gets the progress per achievement based on the achievement definition and player identifier.
    //
    // Param[achievement] - The achievement definition to query progress for.
    // Param[playerIdentifier] - The player identifier to query achievement progress for.
    //
    // Returns the percent progress of the achievement, 1 means it's completed, 0.5 is half completed and 0 is no progress towards the achievement. Any value between 0..1.
    public float GetCalculatedProgress(Achievement achievement, string playerIdentifier)
    {
      // Boolean achievements report only 0 or 1, read from the completion cache.
      if (achievement.IsBooleanAchievement)  
      { 
        bool completed = false; 
        TryGetAchievementCompleted(playerIdentifier, achievement.identifier, out completed);
        return completed ? 1.0f : 0.0f; 
      }
      
      BaseUserStatsProvider userStats = PSI.Instance.UserStats;
      if (userStats == null)
      {
        return 0.0f;
      }
      
      if (achievement.IsIntegerAchievement)
      {
        int integerValueMade = 0;
        if (!userStats.TryGetInteger(playerIdentifier, achievement.progressStat, out integerValueMade))
        {
          return 0.0f;
        }
        
        if (integerValueMade < achievement.minIntegerValue)
        {
          // Clamp the min value.
          return 0.0f; 
        }
        if (integerValueMade > achievement.maxIntegerValue)
        {
          // Clamp the max value.
          return 1.0f;
        }
        
        // This is a linear position between min and max. For example, with min 10, max 30 and a
        // stat of 25, the result is 15 / 20 = 0.75.
        float advanced = integerValueMade - achievement.minIntegerValue;
        float fullIntProgression = achievement.maxIntegerValue - achievement.minIntegerValue;
        return advanced / fullIntProgression;
      }
      else
      {
        // Float achievement type.
        float floatValueMade = 0.0f;
        if (!userStats.TryGetFloat(playerIdentifier, achievement.progressStat, out floatValueMade))
        {
          return 0.0f;
        }

        if (floatValueMade < achievement.minFloatValue)
        {
          // Clamp the min value.
          return 0.0f;
        }
        if (floatValueMade > achievement.maxFloatValue)
        {
          // Clamp the max value.
          return 1.0f;
        }

        // Same linear mapping as the integer case. For example, with min 0.5, max 2.5 and a value
        // of 1.0, the result is 0.5 / 2.0 = 0.25.
        float advanced = floatValueMade - achievement.minFloatValue;
        float fullFloatProgression = achievement.maxFloatValue - achievement.minFloatValue;
        return advanced / fullFloatProgression;
      }
    }
    
    // Gets an achievement definition for a platform supported achievement (or a achievement defined
    // in the game as the interim platform solution).
    //
    // Param[achievementIdentifier] - The identifier we want to get the platform service achievement definition for.
    //
    // Returns the definition for the achievement if it could be found, null if not.
    protected Achievement GetPSIAchievement(string achievementIdentifier)
    {
      // This is a linear scan that returns the first definition with a matching identifier, or
      // null.
      for (int i = 0; i < Achievements.Count; i++)
      {
        if (Achievements[i].identifier == achievementIdentifier)
        {
          return Achievements[i];
        }
      }
      return null;
    }
    
    // Resets the completed achievements database cache. This method will not make a remote call
    // to erase achievements remotely, this is a local call cache reset.
    public virtual void ResetCompletedAchievementCache()
    {
      // This is a local clear only. The next save skips players with no cache entry, so it does
      // not erase stored data.
      CompletedAchievements.Clear();
    }
    
    // Resets the completed achievements database cache for a specific player. This method will not make a remote call
    // to erase achievements remotely, this is a local call cache reset.
    //
    // Param[playerIdentifier] - Identifies the player that will see all his achievements reset.
    public virtual void ResetCompletedAchievementCache(string playerIdentifier)
    {
      // Removing the entry means later saves skip this player until something new is unlocked.
      if (CompletedAchievements.ContainsKey(playerIdentifier))
      {
        CompletedAchievements.Remove(playerIdentifier);
      }
    }

    // Launch the native game UI that allows the local player to see achievements reported remotely.
    // 
    // Param[playerIdentifier] - The player identifier that we want to log into this call and specifically an unlik
    // a normal PSI call in which you can just pass in 'null' to log the current player, you need to also specify
    // the player when the PSI call which logs this achievements UI call is not dependent on a player login session.
    // If this is null, the local player identifier will be used instead. The player identifier specified should not
    // be the local player. This can be useful for server applications.
    public virtual void LaunchNativeAchievementsUI(string playerIdentifer = null)
    {
      PSIDebug.Log("BaseAchievementsProvider::LaunchNativeAchievementsUI for player: " + playerIdentifer);
    }
  }
}
