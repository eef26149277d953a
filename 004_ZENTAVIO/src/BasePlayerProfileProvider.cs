/*
 * Keeps an in-memory list of player profiles, each an identifier plus display name. Loading reads
 * profile records from the file-based data provider, one file per player. Saving writes each
 * profile back into that player's data and writes it out to a file if flush is set. Lookups go by
 * identifier through a linear search. The other stat and achievement code relies on
 * CheckPlayerIdentifierRegistration, which adds unknown players on the spot. The sign-in, sign-out
 * and picture members give fixed base answers that platform subclasses can override.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace ZENTAVIO
{	
	public class BasePlayerProfileProvider : BasePlatformServiceProvider
    {
        public delegate void UserSignInHandler( string playerIdentifier );
        public UserSignInHandler    onNewPrimaryUserSignIn  = null;
        public UserSignInHandler    onNewUserSignInSuccess  = null;
        public UserSignInHandler    onNewUserSignInFailed   = null;
    
        public delegate void UserSignOutHandler( string playerIdentifier );
        public UserSignOutHandler   onUserSignOut           = null;
        
        /// <summary>
        /// Holds one entry per identifier, because SetPlayerName, loading and registration all
        /// search before adding. List order is the order GetPlayerIdentifiersList returns.
        /// </summary>
        protected List< BasePlayerProfile >	playerProfiles = new List< BasePlayerProfile > ();

        protected class BasePlayerProfile
        {
            public string               playerIdentifier    = null;
            public string               playerName          = null;
            
            public List< string >       playerControllers   = new List< string > ();

            public BasePlayerProfile()
            {

            }

            public BasePlayerProfile( string identifier, string name )
            {
                playerIdentifier        = identifier;
                playerName              = name;
            }
        }
        
        /// <summary>
        /// Linear scan with ordinal string equality. Returns the first match's index, or -1 if
        /// none; a null identifier matches a profile whose identifier is null.
        /// </summary>
        public int FindPlayerProfileIndex ( string playerIdentifier )
		{
			for ( int i = 0; i < playerProfiles.Count; i ++ ) {
				if ( playerProfiles[i].playerIdentifier == playerIdentifier ) {
					return i;
				}
			}
			return -1;
		}

		protected override IEnumerator LoadDataAsyncRoutine ( Action < bool > onFinishedLoading, bool forceReload )
        {
            // Loading needs the running PSI instance and its platform service. Without them the
            // callback gets false and nothing is read.
            if ( PSI.InternalInstance == null || PSI.InternalInstance.PlatformService == null )  {
                onFinishedLoading( false );
                yield break;
            }
            
            // Only the file-based data provider can list player identifiers from file names, so
            // any other provider type fails the load.
            FilePlatformServiceDataProvider dataFileProvider = PSI.InternalInstance.PlatformService.GetPlatformServiceDataProvider () as FilePlatformServiceDataProvider;
            if ( dataFileProvider == null )  {
                onFinishedLoading( false );
                yield break;
            }

            string[] playerIndentifiers = dataFileProvider.GetPlayerIndentifiersFromFileNames();
            for ( int i = 0; i < playerIndentifiers.Length; i ++ ) {
                string playerIndentifier = playerIndentifiers[i];

                PlatformServiceData dataFile = null;
                bool isGettingData = true;
                // The yield waits for the fetch coroutine. The while loop then keeps waiting frame
                // by frame until the callback has actually run, so dataFile is set before it is
                // read.
                yield return dataFileProvider.GetDataAsync ( playerIndentifier, delegate ( PlatformServiceData data ) {
                    isGettingData = false;
                    dataFile = data;
                }, forceReload );
                while ( isGettingData ) {
                    yield return null;
                }

                // A missing file or profile section reports false but does not stop the loop. The
                // callback can therefore be called several times: once with false for each bad
                // file, then once with true at the end.
                if ( dataFile == null ) {
                    onFinishedLoading ( false );
                } else if ( dataFile.playerProfile == null ) {
                    onFinishedLoading ( false );
                } else {
                    PlatformServiceData.PlayerProfile playerProfile = dataFile.playerProfile;
                    // The identifier comes from inside the file, not from its name. A known player
                    // only has its name refreshed; an unknown one is appended.
                    int playerProfileIndex = FindPlayerProfileIndex ( playerProfile.playerIdentifier );
                    if ( playerProfileIndex != -1 ) {
                        playerProfiles[playerProfileIndex].playerName = playerProfile.userName;
                    } else {
                        BasePlayerProfile newPlayerProfile = new BasePlayerProfile ( playerProfile.playerIdentifier, playerProfile.userName );
                        playerProfiles.Add ( newPlayerProfile );
                    }
                }
            }
            
            onFinishedLoading( true );
        }
        
        /// <summary>
        /// Writes each cached profile into that player's data object, waiting on the fetch as
        /// loading does. With flush, it also writes the file and waits for that save's callback
        /// before moving to the next player. Without flush, the data is only updated in memory for
        /// a later save.
        /// </summary>
        protected override IEnumerator SaveDataAsyncRoutine ( Action< bool > onFinishedSaving, bool flush )
        {
            if ( PSI.InternalInstance == null || PSI.InternalInstance.PlatformService == null )  {
                onFinishedSaving ( false );
                yield break;
            }
            
            FilePlatformServiceDataProvider dataFileProvider = PSI.InternalInstance.PlatformService.GetPlatformServiceDataProvider () as FilePlatformServiceDataProvider;
            if ( dataFileProvider == null )  {
                if ( onFinishedSaving != null ) {
                    onFinishedSaving( false );
                }
                yield break;
            }
            
            for ( int i = 0; i < playerProfiles.Count; i ++ ) {
                BasePlayerProfile playerProfile = playerProfiles[i];
                
                PlatformServiceData dataFile = null;
                bool isGettingData = true;
                yield return dataFileProvider.GetDataAsync ( playerProfile.playerIdentifier, delegate ( PlatformServiceData data ) {
                    isGettingData = false;
                    dataFile = data;
                }, false );
                while ( isGettingData ) {
                    yield return null;
                }
                
                PlatformServiceData.PlayerProfile dataPlayerProfile = new PlatformServiceData.PlayerProfile ();
                
                dataPlayerProfile.playerIdentifier   = playerProfiles[i].playerIdentifier;
                
                // The name goes through the virtual GetPlayerName, so a subclass that overrides it
                // decides what gets stored.
                dataPlayerProfile.userName          = GetPlayerName ( playerProfiles[i].playerIdentifier );
                
                dataFile.playerProfile  = dataPlayerProfile;
                if ( flush ) {
                    bool isSavingData = true;
                    yield return dataFileProvider.SaveDataAsync ( playerProfiles[i].playerIdentifier, delegate ( bool success ) {
                        isSavingData = false;
                    } );
                    while ( isSavingData ) {
                        yield return null;
                    }
                }
            }
            
            onFinishedSaving ( true );
        }
        
		//
		// PlayerProfile.
		//
		public virtual string GetMainPlayerIdentifier ()
		{
			return GetPlayerIdentifier ( 0 );
		}

        /// <summary>
        /// The base mapping is the decimal number as text, so player 3 becomes "3". Subclasses can
        /// map numbers to platform identifiers instead.
        /// </summary>
        public virtual string GetPlayerIdentifier( uint playerNumber )
        {
            return playerNumber.ToString ();
        }
		
		/// <summary>
		/// Falls back to a generated name for unknown players, so the result is never null from
		/// this base code. For example, unknown "2" gives "Player_2".
		/// </summary>
		public virtual string GetPlayerName ( string playerIdentifier )
		{
			int playerProfileIndex = FindPlayerProfileIndex ( playerIdentifier );
			if ( playerProfileIndex == -1 ) {
				return "Player_" + playerIdentifier;
			} else {
				return playerProfiles[playerProfileIndex].playerName;
			}
		}
		
		public virtual bool CanSetName ( string playerIdentifier )
		{
			return true;
		}
		
		/// <summary>
		/// Does nothing when CanSetName refuses. Otherwise it updates the existing profile's name
		/// or creates a profile, which registers the player as a side effect.
		/// </summary>
		public virtual void SetPlayerName ( string playerIdentifier, string playerName )
		{
			if ( !CanSetName ( playerIdentifier ) ) {
				return;
			}
			
			int playerProfileIndex = FindPlayerProfileIndex ( playerIdentifier );
			if ( playerProfileIndex == -1 ) {
				BasePlayerProfile playerProfile = new BasePlayerProfile ( playerIdentifier, playerName );
				playerProfiles.Add ( playerProfile );
			} else {
				playerProfiles[playerProfileIndex].playerName = playerName;
			}
		}

        /// <summary>
        /// In the base class this always returns true. An unknown identifier is added at once with
        /// the "Player_" fallback name, because GetPlayerName cannot find it yet. The stats
        /// provider calls this through PSI before every get and set, so reading a stat also
        /// registers the player.
        /// </summary>
        public virtual bool CheckPlayerIdentifierRegistration ( string playerIdentifier )
        {
            for ( int i = 0; i < playerProfiles.Count; i ++ )
            {
                if ( playerProfiles[i].playerIdentifier == playerIdentifier ) {
                    return true;
                }
            }
            
            BasePlayerProfile newPlayerProfile = new BasePlayerProfile ( playerIdentifier, GetPlayerName ( playerIdentifier ) );
            playerProfiles.Add ( newPlayerProfile );
            
            return true;
        }
        
        /// <summary>
        /// Returns a fresh array in list order. Callers can hold and loop over it even while
        /// profiles are added during their loop.
        /// </summary>
        public virtual string [] GetPlayerIdentifiersList()
        {
            List< string > result = new List< string > ();
            for ( int i = 0; i < playerProfiles.Count; i ++ )
            {
                result.Add ( playerProfiles[i].playerIdentifier );
            }
            
            return result.ToArray();
        }
		
        public virtual bool CanGetProfilePicture ( string playerIdentifier )
        {
            return true;
        }

        public virtual System.Object GetProfilePicture ( string playerIdentifier )
        {
            return null;
        }

        public virtual bool CanSignInWithUsers ()
		{
			return true;
		}

		public virtual bool IsPrimaryUserAvailable ()
		{
			return true;
		}

		public virtual bool IsShowingSignInPopup ()
		{
			return false;
		}

		public virtual bool TryUserSignIn ( bool forcePrimaryUserSignIn = false )
		{
			return true;
		}

		/// <summary>
		/// Only raises onUserSignOut. The player's profile stays in the list.
		/// </summary>
		public virtual bool TryUserSignOut ( string playerIdentifier )
		{	
			if ( onUserSignOut != null ) {
				onUserSignOut ( playerIdentifier );
			}
			
			return true;
		}
	}
}
