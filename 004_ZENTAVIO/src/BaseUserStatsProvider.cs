/*
 * Caches user stats per player in memory: player identifier to stat name to UserStat. A separate
 * table holds the default stats. Loading builds that table from the game data, adds a progress
 * stat for each achievement, then replays each player's saved stats through SetInteger and
 * SetFloat. Getters fall back to defaults for players or stats not yet set. Setters create stats
 * on first use, copying the increment-only flag from a matching default, and refuse to lower an
 * increment-only stat. Saving writes each cached player's stats back into their data object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;


using UnityEngine;


namespace ZENTAVIO
{	
	public class BaseUserStatsProvider : BasePlatformServiceProvider
	{
		//
		// Public properties.
		//

		public float LastSetTime { get; private set; }

		//
		// Protected properties.
		//

		protected Dictionary< string, UserStat > defaultValues = new Dictionary< string, UserStat > ();

		protected Dictionary< string, Dictionary< string, UserStat > > UserStats
		{
			get
			{
				return userStats;
			}
		}

		//
		// Public properties.
		//

		public ReadOnlyCollection< string > TrackedPlayers
		{
			get
			{
				return trackedPlayers;
			}
		}

		//
		// Private properties.
		//

		private Dictionary< string, Dictionary< string, UserStat > > userStats = new Dictionary< string, Dictionary< string, UserStat > > ();

		/// <summary>
		/// Copy-on-write: every change builds a new ReadOnlyCollection. A collection a caller got
		/// from TrackedPlayers earlier therefore never changes under it.
		/// </summary>
		private ReadOnlyCollection< string > trackedPlayers = new ReadOnlyCollection< string > ( new List< string > () );

		//
		// BasePlatformServiceProvider implementation.
		//
    
		protected override IEnumerator LoadDataAsyncRoutine ( Action<bool> onFinishedLoading, bool forceReload )
		{
			if ( PSI.InternalInstance == null || PSI.InternalInstance.PlatformService == null )  {
				onFinishedLoading( false );
				yield break;
			}
			
			// The game's default stats come first. Achievement progress stats then overwrite
			// defaults with the same name.
			defaultValues = PSI.InternalInstance.GameDataProvider.GetDefaultStats();

			List< Achievement > achievements = PSI.InternalInstance.GameDataProvider.GetAchievements ();
			
			for ( int i = 0; i < achievements.Count; i ++ ) {
				Achievement achievement = achievements[i];
				// Integer and Float achievements get a progress stat starting at their minimum.
				// For example, an integer achievement with range 0 to 50 seeds its stat at 0.
				if ( achievement.progressStat != null ) {
					UserStat progressStat = null;
					if ( achievement.IsIntegerAchievement ) {
						progressStat = UserStat.CreateInteger ( achievement.progressStat, achievement.minIntegerValue, true );
					} else if ( achievement.IsFloatAchievement ) {
						progressStat = UserStat.CreateFloat ( achievement.progressStat, achievement.minFloatValue, true );
					}
					
					if ( defaultValues.ContainsKey ( achievement.progressStat ) ) {
						defaultValues[ achievement.progressStat ] = progressStat;
					} else {
						defaultValues.Add ( achievement.progressStat, progressStat );
					}
				}
			}

			BasePlatformServiceDataProvider dataFileProvider = PSI.InternalInstance.PlatformService.GetPlatformServiceDataProvider ();
			if ( dataFileProvider == null )  {
				onFinishedLoading( false );
				yield break;
			}

			BasePlayerProfileProvider profileProvider = PSI.InternalInstance.PlayerProfile;
			if ( profileProvider == null ) {
                onFinishedLoading( false );
				yield break;
			}
			
			// Player identifiers come from the profile provider, so only players known there at
			// this point are loaded.
			string[] playerIndentifiers = profileProvider.GetPlayerIdentifiersList();
			for ( int i = 0; i < playerIndentifiers.Length; i ++ ) {
				string playerIndentifier = playerIndentifiers[i];
				
				PlatformServiceData dataFile = null;
				bool isGettingData = true;
				// Same wait pattern as in the profile provider: the coroutine plus a per-frame
				// poll until the callback sets dataFile.
				yield return dataFileProvider.GetDataAsync ( playerIndentifier, delegate ( PlatformServiceData data ) {
					isGettingData = false;
					dataFile = data;
				}, forceReload );
				while ( isGettingData ) {
					yield return null;
				}
				
				// Unlike the profile loader, a missing file stops the whole load with false.
				// Players earlier in the loop keep the stats already replayed.
				if ( dataFile == null ) {
					onFinishedLoading( false );
					yield break;
				} else if ( dataFile.userStats == null ) {
                    // A file with no stats section counts as success; the loop goes on and true is
                    // reported once at the end.
                    continue;
				} else {
					// Replaying through the setters also registers the player and adds it to
					// TrackedPlayers. For increment-only stats already in the cache, a stored
					// value not above the cached one is refused. Each stat's own PlayerIdentifier
					// is used, not the loop's identifier.
					foreach ( UserStat userStat in dataFile.userStats )
					{
						if ( userStat.IsInteger )
						{
							SetInteger ( userStat.PlayerIdentifier, userStat.Name, userStat.IntegerValue );
						}
						else
						{
							SetFloat ( userStat.PlayerIdentifier, userStat.Name, userStat.FloatValue );
						}
					}
				}
			}

			onFinishedLoading ( true );
		}
		
		protected override IEnumerator SaveDataAsyncRoutine ( Action< bool > onFinishedSaving, bool flush )
		{
			if ( PSI.InternalInstance == null || PSI.InternalInstance.PlatformService == null )  {
				onFinishedSaving( false );
				yield break;
			}
			
			BasePlatformServiceDataProvider dataFileProvider = PSI.InternalInstance.PlatformService.GetPlatformServiceDataProvider ();
			if ( dataFileProvider == null )  {
				onFinishedSaving( false );
				yield break;
			}
			
			BasePlayerProfileProvider profileProvider = PSI.InternalInstance.PlayerProfile;
			if ( profileProvider == null ) {
                onFinishedSaving( false );
				yield break;
			}
			
			string[] playerIndentifiers = profileProvider.GetPlayerIdentifiersList();
			for ( int i = 0; i < playerIndentifiers.Length; i ++ ) {
				string playerIndentifier = playerIndentifiers[i];
				
                // Players with no cached stats are skipped, which leaves whatever their data file
                // already holds.
                if ( userStats.ContainsKey ( playerIndentifier ) )
                {
                    PlatformServiceData dataFile = null;
                    bool isGettingData = true;
                    yield return dataFileProvider.GetDataAsync(playerIndentifier, delegate(PlatformServiceData data)
                    {
                        isGettingData = false;
                        dataFile = data;
                    }, false);
                    while (isGettingData)
                    {
                        yield return null;
                    }

                    if (dataFile == null)
                    {
                        onFinishedSaving(false);
                        yield break;
                    }

                    List<UserStat> trackedUserStats = new List<UserStat>();
                    Dictionary<string, UserStat> trackedPlayerStats = userStats[playerIndentifier];
                    trackedUserStats.AddRange(trackedPlayerStats.Values);
                    // Replaces the file's stat list with exactly the cached stats. Defaults never
                    // set for this player are not written.
                    dataFile.userStats = trackedUserStats.ToArray();
                    if (flush)
                    {
                        // The write's result goes to an empty callback. The loop continues after
                        // the coroutine ends, without the polling used for reads.
                        yield return dataFileProvider.SaveDataAsync(playerIndentifier, delegate(bool success)
                            {
                            });
                    }
                }
            }
			
			onFinishedSaving ( true );
		}
		
		/// <summary>
		/// Order of lookup: the arguments are checked, the player is registered, then the value is
		/// taken from the cache or from defaults. For example, if player "0" has set no stats and
		/// the default "kills" is 5, this returns true with 5. Once the player has any cached stat,
		/// GetStatByName is used, and it returns false when the stat is missing or float-typed.
		/// </summary>
		public virtual bool TryGetInteger( string playerIdentifier, string integerName, out int integerValue )
		{
			if ( string.IsNullOrEmpty( playerIdentifier ) || string.IsNullOrEmpty ( integerName ) ) {
                if ( PSIDebug.DebugLevel == DebugLogLevels.All ) {
                    PSIDebug.LogError(string.Format("BaseUserStatsProvider::TryGetInteger: Invalid parameters! playerIdentifier = {0}, integerName = {1}", playerIdentifier, integerName));
                }
				integerValue = 0;
				return false;
			}
			
			// This can only come out false if an override refuses the identifier; the base version
			// registers and accepts any identifier.
			if ( PSI.InternalInstance.CheckPlayerIdentifierRegistration ( playerIdentifier ) == false ) {
				integerValue = 0;
				return false;
			}

			if ( !userStats.ContainsKey( playerIdentifier ) ) {
				UserStat defaultValue = null;
				bool hasDefaultValue = defaultValues.TryGetValue ( integerName, out defaultValue );
				if ( !hasDefaultValue || defaultValue == null ) {
					integerValue = 0;
					return false;
				} else {
					integerValue = defaultValue.IntegerValue;
					return true;
				}
			}

			UserStat stat = GetStatByName( playerIdentifier, integerName );
			if ( stat == null || stat.IsFloat)
            {
                integerValue = 0;
                return false;
            }

			integerValue = stat.IntegerValue;
			return true;
		}
        
        /// <summary>
        /// Creates the player's map and adds it to TrackedPlayers on first use. For an existing
        /// stat, the value is replaced unless the stat is increment-only, in which case only a
        /// strictly larger value is taken. For example, at 10, setting 10 or 9 returns false and
        /// setting 11 stores it. A refused set leaves LastSetTime unchanged.
        /// </summary>
        public virtual bool SetInteger( string playerIdentifier, string integerName, int integerValue )
        {
            if ( string.IsNullOrEmpty( playerIdentifier ) || string.IsNullOrEmpty ( integerName ) ) {
                if ( PSIDebug.DebugLevel == DebugLogLevels.All ) {
                    PSIDebug.LogError(string.Format("BaseUserStatsProvider::SetInteger: Invalid parameters! playerIdentifier = {0}, integerName = {1}", playerIdentifier, integerName));
                }
                return false;
            }

			if ( PSI.InternalInstance.CheckPlayerIdentifierRegistration ( playerIdentifier ) == false ) {
				return false;
			}
			
			if ( !userStats.ContainsKey( playerIdentifier ) ) {
				userStats.Add( playerIdentifier, new Dictionary< string, UserStat > () );
			}
			
			if ( !trackedPlayers.Contains ( playerIdentifier ) ) {
				List< string > listPlayers = new List< string > ( trackedPlayers );
				listPlayers.Add ( playerIdentifier );
				trackedPlayers = new ReadOnlyCollection< string > ( listPlayers );
			}
			
            Dictionary< string, UserStat > playerStats = userStats[ playerIdentifier ];
            UserStat stat = null;
			if ( playerStats.ContainsKey( integerName ) ) {
                stat = playerStats[ integerName ];
            }
            
            if ( stat != null )
            {
                if ( !stat.IsIncrementOnly || stat.IntegerValue < integerValue ) {
                    stat.IntegerValue = integerValue;
                } else {
                    return false;
                }
            }
            else
            {
                // A new stat takes the caller's value, not the default's. Only the increment-only
                // flag is copied from a same-named default, and the stat is otherwise not
                // increment-only.
                UserStat newStat = UserStat.CreateInteger( integerName, playerIdentifier, integerValue, false );

				if (defaultValues.ContainsKey(integerName) && defaultValues[integerName] != null)
				{
					UserStat defaultStat = defaultValues[integerName];

					// create a copy of the default stat
					newStat = UserStat.CreateInteger(integerName, playerIdentifier, integerValue, defaultStat.IsIncrementOnly);
				}

                playerStats.Add( newStat.Name, newStat );
            }
            
            LastSetTime = Time.unscaledTime;
            
            return true;
        }

		public virtual bool TryGetFloat ( string playerIdentifier, string floatName, out float floatValue )
		{
			if ( string.IsNullOrEmpty( playerIdentifier ) || string.IsNullOrEmpty ( floatName ) ) {
                if ( PSIDebug.DebugLevel == DebugLogLevels.All ) {
                    PSIDebug.LogError(string.Format("BaseUserStatsProvider::TryGetFloat: Invalid parameters! playerIdentifier = {0}, floatName = {1}", playerIdentifier, floatName));
                }
				floatValue = 0;
				return false;
			}
			
			if ( PSI.InternalInstance.CheckPlayerIdentifierRegistration ( playerIdentifier ) == false ) {
				floatValue = 0;
				return false;
			}

			if ( !userStats.ContainsKey( playerIdentifier ) ) {
				UserStat defaultValue = null;
				bool hasDefaultValue = defaultValues.TryGetValue ( floatName, out defaultValue );
				if ( !hasDefaultValue || defaultValue == null ) {
					floatValue = 0;
					return false;
				} else {
					floatValue = defaultValue.FloatValue;
					return true;
				}
			}

			UserStat stat = GetStatByName( playerIdentifier, floatName );
			if ( stat == null || stat.IsInteger)
			{
				floatValue = 0;
				return false;
			}

			floatValue = stat.FloatValue;
			return true;
		}
		
		/// <summary>
		/// Float counterpart of SetInteger with the same rules. For example, an increment-only stat
		/// at 2.5 refuses 2.5 and accepts 2.6.
		/// </summary>
		public virtual bool SetFloat ( string playerIdentifier, string floatName, float floatValue )
		{
			if ( string.IsNullOrEmpty( playerIdentifier ) || string.IsNullOrEmpty ( floatName ) ) {
                if ( PSIDebug.DebugLevel == DebugLogLevels.All ) {
                    PSIDebug.LogError(string.Format("BaseUserStatsProvider::SetFloat: Invalid parameters! playerIdentifier = {0}, floatName = {1}", playerIdentifier, floatName));
                }
				return false;
			}

			if ( PSI.InternalInstance.CheckPlayerIdentifierRegistration ( playerIdentifier ) == false ) {
				return false;
			}
			
			if ( !userStats.ContainsKey( playerIdentifier ) ) {
				userStats.Add( playerIdentifier, new Dictionary< string, UserStat > () );
			}
			
			if ( !trackedPlayers.Contains ( playerIdentifier ) ) {
				List< string > listPlayers = new List< string > ( trackedPlayers );
				listPlayers.Add ( playerIdentifier );
				trackedPlayers = new ReadOnlyCollection< string > ( listPlayers );
			}
			
			Dictionary< string, UserStat > playerStats = userStats[ playerIdentifier ];
			UserStat stat = null;
			if ( playerStats.ContainsKey( floatName ) ) {
				stat = playerStats[ floatName ];
			}
			
			if ( stat != null )
			{
				if ( !stat.IsIncrementOnly || stat.FloatValue < floatValue ) {
					stat.FloatValue = floatValue;
                } else {
                    return false;
                }
			}
			else
			{
				// As with integers, only the increment-only flag is taken from a matching default;
				// the value is the one passed in.
				UserStat newStat = UserStat.CreateFloat( floatName, playerIdentifier, floatValue, false );

				if (defaultValues.ContainsKey(floatName) && defaultValues[floatName] != null)
				{
					UserStat defaultStat = defaultValues[floatName];

					// create a copy of the default stat
					newStat = UserStat.CreateFloat(floatName, playerIdentifier, floatValue, defaultStat.IsIncrementOnly);
				}

				playerStats.Add( newStat.Name, newStat );
			}
			
			LastSetTime = Time.unscaledTime;
			
			return true;
		}

		/// <summary>
		/// Drops every player's cached values and the tracked list, but keeps defaultValues. Reads
		/// afterwards fall back to defaults again.
		/// </summary>
		public virtual void ResetStatCache ()
		{
			userStats.Clear ();
			
			trackedPlayers = new ReadOnlyCollection< string > ( new List< string > () );
		}

		/// <summary>
		/// Removes one player's cache and tracking entry. Unknown identifiers are ignored.
		/// </summary>
		public virtual void ResetStatCache ( string playerIdentifier )
		{
			if ( userStats.ContainsKey ( playerIdentifier ) ) {
				userStats.Remove ( playerIdentifier );
			}
			
			if ( trackedPlayers.Contains ( playerIdentifier ) ) {
				List< string > listPlayers = new List< string > ( trackedPlayers );
				listPlayers.Remove ( playerIdentifier );
				trackedPlayers = new ReadOnlyCollection< string > ( listPlayers );
			}
		}
		
		//
		// Internal stuff.
		//

		private UserStat GetStatByName( string playerIdentifier, string statName )
		{
			Dictionary<string, UserStat> playerUserStats = userStats[playerIdentifier];

			UserStat playerUserStat = null;
			if ( playerUserStats.TryGetValue ( statName, out playerUserStat ) ) {
				return playerUserStat;
			}

			defaultValues.TryGetValue ( statName, out playerUserStat );
			return playerUserStat;
		}
    }
}
