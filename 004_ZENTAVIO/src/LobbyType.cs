using UnityEngine;

namespace ZENTAVIO
{
	/// <summary>
	/// Types of lobbies
	/// </summary>
	public enum LobbyType{
		/// <summary>
		/// Anyone can see the lobby, but you can only enter with an invitation.
		/// </summary>
		Private,
		/// <summary>
		/// Only your friends can see the lobby.
		/// </summary>
		FriendsOnly,
		/// <summary>
		/// Everyone sees the lobby, anyone can join.
		/// </summary>
		Public
	}
}
