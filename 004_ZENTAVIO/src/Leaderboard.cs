/*
 * Serializable data types for a leaderboard: an identifier, a display name and a list of score
 * entries. Each entry records the board, the player, the score, a global rank and an optional
 * player name. The ToString overrides build readable text for logging, with one line per entry
 * inside the board's block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZENTAVIO
{
    [Serializable]
    public class Leaderboard
    {
		[Serializable]
		public class Entry
		{
			public int score	= 0;
			
			public string leaderboardIdentifier	= string.Empty;
			
			public string playerIdentifier	= string.Empty;
			
			/// <summary>
			/// Starts at -1 unless a rank is given through the constructor.
			/// </summary>
			public int globalRank = -1;
			
			public string playerName	= string.Empty;
			
			public Entry() {}
			
			public Entry ( string leaderboardIdentifier, string playerIdentifier, int score, int globalRank, string playerName = null )
			{
				this.leaderboardIdentifier = leaderboardIdentifier;
				this.playerIdentifier = playerIdentifier;
				this.score = score;
				this.globalRank = globalRank;
				// A null or empty name leaves the field at string.Empty, so entries made with this
				// constructor never hold a null name.
				if ( !string.IsNullOrEmpty ( playerName ) ) {
					this.playerName = playerName;
				}
			}
			
		    public override string ToString()
		    {
		        return "{ LeaderboardIdentifier : " + leaderboardIdentifier 
		            + ", PlayerIdentifier : " + playerIdentifier + ", Score : " + score 
		            + ", GlobalRank : " + globalRank + ", PlayerName : " + playerName + " }";
		    }
		}
		
        public string           leaderboardIdentifier   = string.Empty;
        public string           name                    = string.Empty;
        public List< Entry >    entries                 = new List< Entry >();

        public Leaderboard() {}
        public Leaderboard( string leaderboardIdentifier ) { this.leaderboardIdentifier = leaderboardIdentifier; }
        public Leaderboard( string leaderboardIdentifier, string name ) 
        {
            this.leaderboardIdentifier  = leaderboardIdentifier;
            this.name                   = name;
        }

        /// <summary>
        /// Builds the text by appending, one indented line per entry. For example, a board with two
        /// entries gives a header line and two entry lines between the brackets, then a closing
        /// line.
        /// </summary>
        public override string ToString()
        {
            string result = "{\n";
            result += string.Format( "\tLeaderboardIdentifier : {0}, Name : {1}, Entries\n\t[\n", leaderboardIdentifier, name );
            for ( int x = 0; x < entries.Count; x ++ )
            {
                result += string.Format( "\t\t{0}\n", entries[ x ].ToString () );
            }
            result += "\n\t]\n}";

            return result;
        }
    }
}
