using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZENTAVIO
{    
  // Base class that can be extended by platform-specific Leaderboards implementations.
  // This base class defines an interface for a bare-platform service to implement to 
  // integrate its Leaderboards implementation into the PSI framework.   
  public class BaseLeaderboardsProvider : BasePlatformServiceProvider
  {
    public delegate void ScoreResult(string leaderboardIdentifier, BaseLeaderboardFilter filter, LeaderboardScoreResult result, int score);
    public delegate void ScoresResult(string leaderboardIdentifier, BaseLeaderboardFilter filter, LeaderboardScoreResult result, List<Leaderboard.Entry> scores);
    public delegate void UserScoreResult(string playerIdentifier, string leaderboardIdentifier, BaseLeaderboardFilter filter, LeaderboardScoreResult result, int score);

    // Registered leaderboard definitions.
    private List<Leaderboard> leaderboards = new List<Leaderboard>();
    
    public List<Leaderboard> Leaderboards
    {
      get 
      {
        return this.leaderboards;
      }
    }
    
    // Load the registered leaderboard data with the platform. This allows the
    // platform specific implementation to initialize any local data with data
    // from a remote platform.
    //
    // Param[forceReload] - Forces the online platform (or Data Provider) to reload the data.
    protected override IEnumerator LoadDataAsyncRoutine(System.Action<bool> onFinishedLoading, bool forceReload = false)
    {      
      if (PSI.InternalInstance == null || PSI.InternalInstance != null && PSI.InternalInstance.PlatformService == null)
      {
        // There is no platform service to load data from.
        onFinishedLoading(false);
        yield break;
      }

      try
      {
        List<Leaderboard> leaderboardDefinitions = PSI.InternalInstance.GameDataProvider.GetLeaderboards();
        if (leaderboardDefinitions != null)
        {
          foreach (Leaderboard board in leaderboardDefinitions)
          {
            // Definitions are merged by leaderboard identifier, and the first registration wins.
            if (leaderboards.Find(x => x.leaderboardIdentifier == board.leaderboardIdentifier) == null)
            {
              leaderboards.Add(board);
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

      // Load leaderboard data for each player.
      string[] playerIndentifiers = playerProfile.GetPlayerIdentifiersList();
      for (int i = 0; i < playerIndentifiers.Length; i++)
      {
        string playerIndentifier = playerIndentifiers[i];
        PlatformServiceData dataFile = null;
        bool isGettingData = true;
        yield return dataFileProvider.GetDataAsync(playerIndentifier, delegate(PlatformServiceData data) {
          isGettingData = false;
          dataFile = data;
        }, forceReload);
        while(isGettingData)
        {
          yield return null;
        }

        if (dataFile == null)
        {
          onFinishedLoading(false);
          yield break;
        }
        else if (dataFile.leaderboardEntries == null)
        {
          // No leaderboards found under player.
          continue;
        }
        else
        {
          // Add the platform service player stats to the internal store.
          for (int j = 0; j < dataFile.leaderboardEntries.Length; j++)
          {
            PlatformServiceData.LeaderboardEntry leaderboardEntry = dataFile.leaderboardEntries[j];
            for (int k = 0; k < leaderboards.Count; k++)
            {
              // Stored entries for leaderboards with no registered definition are ignored.
              if (leaderboards[k].leaderboardIdentifier == leaderboardEntry.leaderboardIdentifier)
              {
                // StoreScore re-sorts and re-ranks the board on each entry loaded.
                StoreScore(leaderboardEntry.playerIdentifier, leaderboardEntry.leaderboardIdentifier, leaderboardEntry.score, leaderboardEntry.playerName);
                break;
              }
            }
          }
        }
      }
      
      // We are done with loading the leaderboard data.
      onFinishedLoading(true);
    }
    
    // Saves the state of the leaderboard data with the platform. 
    //
    // Param[flush] - If set to true, the data will be written remotely as soon as possible.
    protected override IEnumerator SaveDataAsyncRoutine(System.Action<bool> onFinishedSaving, bool flush = false)
    {    
      if (PSI.InternalInstance == null || PSI.InternalInstance != null && PSI.InternalInstance.PlatformService == null)
      {
        // We have no data to save (no leaderboard data).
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

      // Save leaderboard data for each player.
      string[] playerIndentifiers = playerProfile.GetPlayerIdentifiersList();
      for (int i = 0; i < playerIndentifiers.Length; i++)
      {
        string playerIndentifier = playerIndentifiers[i];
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
          onFinishedSaving(false);
          yield break;
        }

        List<PlatformServiceData.LeaderboardEntry> leaderboardEntries = new List<PlatformServiceData.LeaderboardEntry>();
        foreach (Leaderboard leaderboard in leaderboards)
        {
          // Only the first entry matching this player in each leaderboard is saved, without the
          // player name.
          foreach (Leaderboard.Entry entry in leaderboard.entries)
          {
            if (entry.playerIdentifier == playerIndentifier)
            {
              // Add this player's score to the leaderboard data to save out.
              PlatformServiceData.LeaderboardEntry saveEntry = new PlatformServiceData.LeaderboardEntry();
              saveEntry.leaderboardIdentifier = leaderboard.leaderboardIdentifier;
              saveEntry.playerIdentifier = entry.playerIdentifier;
              saveEntry.score = entry.score;
              leaderboardEntries.Add(saveEntry);
              break;
            }
          }
        }
        dataFile.leaderboardEntries = leaderboardEntries.ToArray();
        
        if (flush) 
        { 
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

    // Returns whether the platform service supports leaderboards.
    public virtual bool IsAvailable
    {
      get
      {
        return true;
      }
    }

    // See if we can get the local user's score.
    //
    // Param[playerIdentifier] - The player identifier to get a leaderboard score for.
    // Param[leaderboardIdentifier] - The leaderboard identifier to query.
    // Param[callback] - Whether the call succeeded or not.
    // Returns true if the call is in progress and the callback will be invoked when the score query had been retrieved.
    public virtual bool TryGetUserScore(string playerIdentifier, string leaderboardIdentifier, UserScoreResult callback)
    {
      // Use the user only filter to return only their score.
      BaseLeaderboardFilter filter = new BaseLeaderboardFilter(LeaderboardFilterType.UserOnly, 0, 1);
      // The user-only filter is served through TryGetScores, and the result is narrowed to this
      // player's entry in the wrapper callback.
      return TryGetScores(playerIdentifier, leaderboardIdentifier, filter, delegate(string leaderboardId, BaseLeaderboardFilter filterValue, LeaderboardScoreResult result, List<Leaderboard.Entry> entries) {
        if (result == LeaderboardScoreResult.Success && entries != null)
        {
          Leaderboard.Entry playerEntry = entries.Find(x => x.playerIdentifier == playerIdentifier);
          if (callback != null)
          {
            if (playerEntry != null)
            {
              callback(playerIdentifier, leaderboardId, filterValue, LeaderboardScoreResult.Success, playerEntry.score);
            }
            else
            {
              // A successful query with no entry for this player is reported as PlayerNotFound
              // with a score of 0.
              callback(playerIdentifier, leaderboardId, filterValue, LeaderboardScoreResult.PlayerNotFound, 0);
            }
          }
        }
        else
        {
          if (callback != null)
          {  
            callback(playerIdentifier, leaderboardId, filterValue, result, 0);
          }
        }
      });
    }
    
    // Stores a score for a leaderboard.
    //
    // Param[playerIdentifier] - The player to store the leaderboard score for.
    // Param[leaderboardIdentifier] - The leaderboard identifier the player score belongs.
    // Param[score] - The score of the player.
    // Param[playerName] - (optional) the name or handle of the player. 
    protected virtual void StoreScore(string playerIdentifier, string leaderboardIdentifier, int score, string playerName = null)
    {
      Leaderboard leaderboard = leaderboards.Find(x => x.leaderboardIdentifier == leaderboardIdentifier);
      if (leaderboard == null)
      {
        leaderboard = new Leaderboard(leaderboardIdentifier);
        leaderboards.Add(leaderboard);
      }
      
      // An existing score is replaced, not kept as a best, so a lower score overwrites a higher
      // one.
      Leaderboard.Entry entry = leaderboard.entries.Find(x => x.playerIdentifier == playerIdentifier);
      if (entry != null)
      {
        // Update the player's score.
        entry.score = score;
      }
      else
      {
        // Create a new entry for the player.
        entry = new Leaderboard.Entry(leaderboardIdentifier, playerIdentifier, score, -1, playerName);
        leaderboard.entries.Add(entry);
      }
      
      // Sort the leaderboard from highest to lowest score.
      // Updates the global rank of each entry at the same time.
      SortLeaderboardAndSetGlobalRank(leaderboard);
    }
    
    // Sorts a leaderboard in descending order and sets each entry's global rank.
    //
    // Param[leaderboard] - The leaderboard to sort.
    private void SortLeaderboardAndSetGlobalRank(Leaderboard leaderboard)
    {
      // Sort the leaderboard from highest to lowest score.
      leaderboard.entries.Sort(delegate(Leaderboard.Entry entry1, Leaderboard.Entry entry2) 
      { 
        // Arguments are compared in reverse order to sort from highest to lowest. List.Sort is not
        // stable, so tied scores may change order.
        return entry2.score.CompareTo(entry1.score); 
      });
      
      // Set the global ranking of each entry after it has been sorted.
      for (int i = 0; i < leaderboard.entries.Count; i++)
      {
        Leaderboard.Entry foundEntry = leaderboard.entries[i];
        // Ranks are 1-based and follow list order, so tied scores still get distinct ranks.
        foundEntry.globalRank = 1 + i;
      }     
    }
        
    // Store a score in a specific leaderboard.
    //
    // Param[playerIdentifier] - The player identifier to store the score for.
    // Param[leaderboardIdentifier] - The identifier of the leaderboard.
    // Param[score] - The new score.
    //
    // Returns true if the new score has been submitted.
    public virtual bool SubmitScore(string playerIdentifier, string leaderboardIdentifier, int score)
    {
      if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
      {
        return false;
      }
      
      StoreScore(playerIdentifier, leaderboardIdentifier, score);
      // The score is stored locally first, then saved without flush and with the result ignored.
      SaveDataAsync((success) => {});
      return true;
    }
    
    // Gets scores from a leaderboard.
    //
    // Param[playerIdentifier] - The player who will have their score returned by the callback.
    // Param[leaderboardIdentifier] - The leaderboard the scores belong to.
    // Param[filter] - Filters leaderboard results.
    // Param[callback] - The callback invoked with a list of leaderboard scores when retrieved.
    //
    // Returns true if the call will be invoked in the future to get the scores, otherwise false if there was an error processing the request.
    public virtual bool TryGetScores(string playerIdentifier, string leaderboardIdentifier, BaseLeaderboardFilter filter, ScoresResult callback)
    {
      if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
      {
        if (callback != null)
        {
          callback(leaderboardIdentifier, filter, LeaderboardScoreResult.LeaderboardNotFound, new List<Leaderboard.Entry>());
        }
        return false;
      }
      
      Leaderboard leaderboard = leaderboards.Find(x => x.leaderboardIdentifier == leaderboardIdentifier);
      if (leaderboard == null)
      {
        if (callback != null)                                          
        {
          callback(leaderboardIdentifier, filter, LeaderboardScoreResult.LeaderboardNotFound, new List<Leaderboard.Entry>());
        }
        return false;
      }
      
      // Friends boards are never supported here and always fail through the callback.
      if (filter.leaderboardType == LeaderboardFilterType.Friends)
      {
        if (callback != null)                                          
        {
          callback(leaderboardIdentifier, filter, LeaderboardScoreResult.UnsupportedFilterType, new List<Leaderboard.Entry>());
        }
        return false;
      }
      else
      {
        if (filter.leaderboardType != LeaderboardFilterType.Global)
        {
          // Find the player's score.
          Leaderboard.Entry playerEntry = leaderboard.entries.Find(x => x.playerIdentifier == playerIdentifier);
          if (playerEntry == null)
          {
            if (callback != null)                                          
            {
              callback(leaderboardIdentifier, filter, LeaderboardScoreResult.PlayerNotFound, new List<Leaderboard.Entry>());
            }
            return false;
          }
          
          // Return the player's personal best score.
          if (filter.leaderboardType == LeaderboardFilterType.UserOnly)
          {
            List<Leaderboard.Entry> userScores = new List<Leaderboard.Entry>();
            userScores.Add(playerEntry);
            if (callback != null) 
            { 
              callback(leaderboardIdentifier, filter, LeaderboardScoreResult.Success, userScores); 
            }
            return true;
          }
          
          // Return the scores around the player.
          if (filter.leaderboardType == LeaderboardFilterType.GlobalAroundUser)
          {
            List<Leaderboard.Entry> aroundScores = new List<Leaderboard.Entry>();
            int foundIndex = leaderboard.entries.IndexOf(playerEntry);
            // The window is up to 5 entries before the player, the player, and 4 after. For
            // example, at index 7 of 9 entries it covers indices 2 to 8.
            int min = Mathf.Max(foundIndex - 5, 0);
            int max = Mathf.Min(foundIndex + 5, leaderboard.entries.Count);
            for (int i = min; i < max; i++)
            {
              aroundScores.Add(leaderboard.entries[i]);
            }
            if (callback != null)     
            { 
              callback(leaderboardIdentifier, filter, LeaderboardScoreResult.Success, aroundScores); 
            }
            return true;
          }
          
          return false;
        }
      }

      // Add up to 'maxEntries' to this list and return it to the user.
      List<Leaderboard.Entry> scores = new List<Leaderboard.Entry>();
      // Global queries ignore the filter's start and count and always return at most the top 10
      // entries.
      int maxEntries = Mathf.Min(10, leaderboard.entries.Count);
      for (int i = 0; i < maxEntries; i++)
      {
        scores.Add(leaderboard.entries[i]);
      }

      if (callback != null) 
      { 
        callback(leaderboardIdentifier, filter, LeaderboardScoreResult.Success, scores); 
      }
      return true;
    }
    
    // Gets the total number of entries on a given leaderboard.
    //
    // Param[leaderboardIdentifier] - The leaderboard to get the total entries for.
    //
    // Returns the total entry count of the leaderboard, -1 if it's unknown.
    public virtual int GetTotalLeaderboardEntries(string leaderboardIdentifier)
    {
      // -1 means the total is unknown at this level.
      return -1;
    }
  }
}
