/*
 * Base for a platform backend. It owns one provider each for achievements, leaderboards, player
 * profiles, user stats and lobbies. InitializeAsync fills them with the base implementations, and
 * subclasses can override it to install their own. LoadAllProvidersAsync and SaveAllProvidersAsync
 * run the providers one after another as Unity coroutines. A save can then write every player's
 * data through the subclass's data provider. A settings dictionary handed in through
 * ApplyPSISettings can be read back by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace ZENTAVIO
{	
	public abstract class BasePlatformService 
	{
		public BaseAchievementsProvider			achievementsProvider		= null;

		public BaseLeaderboardsProvider			leaderboardsProvider		= null;

		public BasePlayerProfileProvider		playerProfileProvider		= null;
        
        public BaseUserStatsProvider            userStatsProvider           = null;
        
        public BaseLobbyProvider                lobbyProvider               = null;
		
		/// <summary>
		/// Stays null until ApplyPSISettings runs. GetPSISetting reads from it, so settings must be
		/// applied before any lookup.
		/// </summary>
		internal Dictionary<string, object> 	psiSettings                 = null;

		public abstract BasePlatformServiceDataProvider GetPlatformServiceDataProvider ();

        internal void ApplyPSISettings( Dictionary<string, object> settings )
        {
            psiSettings = settings;
        }

        /// <summary>
        /// Returns the stored value for key, or null when the key is absent. Values come back as
        /// object and the caller casts them.
        /// </summary>
        public object GetPSISetting( string key )
        {
            object returnValue = null;
            if ( psiSettings.TryGetValue( key, out returnValue ) )
            {
                return returnValue;
            }
            
            return null;
        }

		/// <summary>
		/// Installs the base providers, replacing any set before. The method finishes without
		/// waiting a frame, because yield break is its only yield.
		/// </summary>
		public virtual IEnumerator InitializeAsync ()
		{
			achievementsProvider 		= new BaseAchievementsProvider ();

			userStatsProvider	 		= new BaseUserStatsProvider ();

			playerProfileProvider 		= new BasePlayerProfileProvider ();

			leaderboardsProvider 		= new BaseLeaderboardsProvider ();
			
			lobbyProvider 				= new BaseLobbyProvider ();

			yield break;
		}

		public virtual void Update ()
		{

		}

		/// <summary>
		/// Yielding each returned Coroutine makes Unity wait until that provider finishes before
		/// starting the next. Profiles load first because the stats provider builds its player loop
		/// from a profile provider's identifier list. Only the profile load passes forceReload; the
		/// other loads always pass false. The success flags go to empty callbacks, so
		/// onAllProvidersLoaded runs even if a provider reported false.
		/// </summary>
		public virtual IEnumerator LoadAllProvidersAsync ( Action onAllProvidersLoaded, bool forceReload = false )
		{
            PSIDebug.Log( "BasePlatformService::LoadAllProvidersAsync: Load data async", false );

			PSIDebug.Log( "BasePlatformService::LoadNonDataProvidersAsync: Load profiles async", false );
			if ( playerProfileProvider != null ) {
				yield return playerProfileProvider.LoadDataAsync ( ( bool success ) => {

				}, forceReload );
			}

			PSIDebug.Log( "BasePlatformService::LoadNonDataProvidersAsync: Load leaderboards async", false );
			if ( leaderboardsProvider != null ) {
				yield return leaderboardsProvider.LoadDataAsync ( ( bool success ) => {
					
				}, false );
			}

			PSIDebug.Log( "BasePlatformService::LoadNonDataProvidersAsync: Load stats async", false );
			if ( userStatsProvider != null ) {
				yield return userStatsProvider.LoadDataAsync ( ( bool success ) => {
					
				}, false );
			}

			PSIDebug.Log( "BasePlatformService::LoadNonDataProvidersAsync: Load achievements async", false );
			if ( achievementsProvider != null ) {
				yield return achievementsProvider.LoadDataAsync ( ( bool success ) => {
					
				}, false );
			}

			if ( onAllProvidersLoaded != null ) {
				onAllProvidersLoaded ();
			}
		}
		
		/// <summary>
		/// Each provider is saved with flush false, so it only updates the in-memory data. When
		/// flush is true, the data provider then writes one save per identifier in the profile
		/// list. For example, profiles "0" and "1" give two SaveDataAsync calls, in that order.
		/// Results are ignored, and onAllProvidersSaved runs afterwards in every case.
		/// </summary>
		public virtual IEnumerator SaveAllProvidersAsync ( Action onAllProvidersSaved, bool flush = true )
		{
			if ( playerProfileProvider != null ) {
				yield return playerProfileProvider.SaveDataAsync ( ( bool success ) => {
					
				}, false );
			}
			
			if ( leaderboardsProvider != null ) {
				yield return leaderboardsProvider.SaveDataAsync ( ( bool success ) => {
					
				}, false );
			}
			
			if ( userStatsProvider != null ) {
				yield return userStatsProvider.SaveDataAsync ( ( bool success ) => {
					
				}, false );
			}
			
			if ( achievementsProvider != null ) {
				yield return achievementsProvider.SaveDataAsync ( ( bool success ) => {
					
				}, false );
			}
			
			if ( flush ) {
				BasePlatformServiceDataProvider dataFileProvider = GetPlatformServiceDataProvider ();
				if ( dataFileProvider != null ) {
					string[] playerIndentifiers = playerProfileProvider.GetPlayerIdentifiersList();
					for ( int i = 0; i < playerIndentifiers.Length; i ++ ) {
						string playerIndentifier = playerIndentifiers[i];
						
						yield return dataFileProvider.SaveDataAsync ( playerIndentifier, ( bool success ) => {
							
						} );
					}
				}
			}
			
			if ( onAllProvidersSaved != null ) {
				onAllProvidersSaved ();
			}
		}

		/// <summary>
		/// Clears the in-memory stat cache for all players, plus completed achievements when asked.
		/// Nothing is saved here, so stored data changes only on a later save.
		/// </summary>
		public virtual void ResetStats ( bool includeAchievements )
		{
			userStatsProvider.ResetStatCache ();
			if ( includeAchievements ) {
				achievementsProvider.ResetCompletedAchievementCache ();
			}
		}

		/// <summary>
		/// Same as the overload above but for one player. The caches of other players are left as
		/// they are.
		/// </summary>
		public virtual void ResetStats ( string playerIdentifier, bool includeAchievements )
		{
			userStatsProvider.ResetStatCache ( playerIdentifier );
			if ( includeAchievements ) {
				achievementsProvider.ResetCompletedAchievementCache ( playerIdentifier );
			}
		}
	}
}
