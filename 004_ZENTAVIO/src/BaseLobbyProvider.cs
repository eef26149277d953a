namespace ZENTAVIO
{
  // Abstract class for game server lobby matchmaking service.
  // Also works as a Null instance for the PSI.OnlineGameServices.
  public class BaseLobbyProvider
  {
    /// <summary>
    /// Callbacks report a lobby identifier and whether the request succeeded.
    /// </summary>
    public delegate void LobbyAction(ulong lobbyIdentifier, bool didSucceed);
    public delegate void OnLobbyDataRetrieved(ulong lobbyIdentifier, bool didSucceed, string key, string value);
    public delegate void OnLobbyGameServerRetrieved(ulong lobbyIdentifier, bool didSucceed, string ipAddress, ushort port);

    /// <summary>
    /// Lobby_None (0) is passed when no lobby exists, as when creation fails.
    /// </summary>
    public const ulong Lobby_None = 0;
    
    // Returns whether the platform service or platform supports hosted game lobbies of game servers.
    public virtual bool IsAvailable
    {
      get
      {
        // This base provider offers no lobby support.
        return false;
      }
    }

    // Create a new lobby for a game server.
    //
    // Param[lobbyType] - The lobby type defined by the game itself. 
    // Param[maxNumberOfPlayers] - The maximum number of Steam users that can enter the lobby.
    // Param[callback] - Whether the lobby creation attempt succeeded or not.
    //
    // Returns false if the platform did not accept our request to create a new lobby (this doesn't mean the request failed yet).
    public virtual bool TryCreateLobby(LobbyType lobbyType, int maxNumberOfPlayers, LobbyAction callback)
    {
      // Stub implementation to show this method is not supported.
      if (callback != null)
      {
        // The callback runs synchronously, before the method returns false.
        callback(Lobby_None, false);
      }
      return false;
    }
    
    // Join an existing game server lobby.
    //
    // Param[lobbyIdentifier] - The external identifier of the lobby, could be a filter in the form of "lobbyType = PvpMode"
    // Param[callback] - Whether the join lobby attempt succeeded or not and if so, callback the lobby was joined successfully with an actual lobby id.
    //
    // Returns false if the platform did not accept our request to join the lobby (this doesn't mean the request failed yet).
    public virtual bool TryJoinLobby(ulong lobbyIdentifier, LobbyAction callback)
    {
      // Stub implementation to show this method is not supported.
      if (callback != null)
      {
        // The requested identifier is echoed back with failure.
        callback(lobbyIdentifier, false);
      }
      return false;
    }
    
    // Leaves the current lobby, if in one.
    //
    // Param[lobbyIdentifier] - The lobby identifier we want to leave.
    public virtual void LeaveLobby(ulong lobbyIdentifier)
    {
    }
    
    // Sets lobby key/value data. Platform dependant limitations between amount of entries and key/value character count.
    //
    // Param[lobbyIdentifier] - The lobby identifier we want to set the data on.
    // Param[key] - Key string.
    // Param[value] - Value string.
    // Param[callback] - Whether the lobby data was successfully set to the lobby or not.
    //
    // Returns false if the platform did not accept our request to join the lobby (this doesn't mean the request failed yet).
    public virtual bool TrySetLobbyData(ulong lobbyIdentifier, string key, string value, LobbyAction callback)
    {
      if (callback != null)
      {
        // The base class always fails. Subclasses overriding this also enable
        // TrySetLobbyGameServer, which is built on it.
        callback(lobbyIdentifier, false);
      }
      return false;
    }
    
    // Sets the game server of a lobby.
    //
    // Param[lobbyIdentifier] - The lobby identifier we want to set the data on.
    // Param[ipAddress] - A string value containing IPv4 address.
    // Param[port] - An unsigned short in the range of 0 - 65535.
    // Param[callback] - Either success or fail when attempting to set the game server into a remote lobby.
    //
    // Returns false if the platform did not accept our request to join the lobby (this doesn't mean the request failed yet).
    public virtual bool TrySetLobbyGameServer(ulong lobbyIdentifier, string ipAddress, ushort port, LobbyAction callback)
    {
      // Use the key/value subsystem and translate into 'remoteIp' and 'port' for set/get game server.
      bool didSetIp = TrySetLobbyData(lobbyIdentifier, "remoteIp", ipAddress, null);
      if (!didSetIp)
      {
        if (callback != null)
        {
          callback(lobbyIdentifier, false);
        }
        return false;
      }
      
      // The port is stored as a decimal string. For example, 7777 becomes "7777".
      bool didSetPort = TrySetLobbyData(lobbyIdentifier, "port", port.ToString(), null);
      if (!didSetPort)
      {
        if (callback != null)
        {
          callback(lobbyIdentifier, false);
        }
        return false;
      }

      if (callback != null)
      {
        callback(lobbyIdentifier, true);
      }

      return true;
    }
    
    // Get key/value data from a lobby.
    //
    // Param[lobbyIdentifier] - A previously found lobby.
    // Param[key] - The key to get.
    // Param[callback] - Whether the lobby data was successful retrieved or not.
    // Returns the value of the key if it could be found, otherwise null if not.
    public virtual string TryGetLobbyData(ulong lobbyIdentifier, string key, OnLobbyDataRetrieved callback)
    {
      if (callback != null)
      {
        callback(lobbyIdentifier, false, key, null);
      }
      return null;
    }
    
    // Get game server data from a lobby.
    //
    // Param[lobbyIdentifier] - A previously found lobby.
    // Param[callback] - Whether the lobby data was successfully retrieved or not.
    // Returns true if game server data was retrieved, otherwise false if the lobby does not exist.
    public virtual bool TryGetLobbyGameServer(ulong lobbyIdentifier, OnLobbyGameServerRetrieved callback)
    {
      if (callback != null)
      {
        // On failure, the address is null and the port is 0.
        callback(lobbyIdentifier, false, null, 0);
      }
      return false;
    }
  }
}
