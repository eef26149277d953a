/*
 * Implements the PSI lobby provider on Steam matchmaking. Creating and joining a lobby are
 * asynchronous: each call stores the caller's callback, binds a new CallResult to the returned API
 * handle, and reports back from OnLobbyCreated or OnLobbyEnter, clearing the stored callback after
 * use. Lobby data and game server reads and writes are synchronous and call their callbacks before
 * returning. Only one create callback and one join callback are held, so a second request made
 * before the first completes replaces the first one's callback and CallResult.
 */
namespace ZENTAVIO.Steam
{
    public class SteamLobbyProvider : BaseLobbyProvider
    {
        public SteamLobbyProvider() : base()
        {
        }

        public override bool IsAvailable
        {
            get
            {
                // The provider counts as available exactly when the SteamManager has initialized
                // the Steam API.
                return global::SteamManager.Initialized;
            }
        }

        public override bool TryCreateLobby(LobbyType lobbyType, int maxNumberOfPlayers, BaseLobbyProvider.LobbyAction callback)
        {
            this.lobbyCreationCallback = callback;
            // LobbyType lists Private, FriendsOnly and Public in Steam's order, so it casts to
            // ELobbyType.
            Steamworks.SteamAPICall_t handle = Steamworks.SteamMatchmaking.CreateLobby((Steamworks.ELobbyType)lobbyType, maxNumberOfPlayers);
            this.OnLobbyCreatedCallResult = Steamworks.CallResult<Steamworks.LobbyCreated_t>.Create(OnLobbyCreated);
            this.OnLobbyCreatedCallResult.Set(handle, null);
            // True only means Steam accepted the request; the outcome arrives later in
            // OnLobbyCreated.
            return (handle != Steamworks.SteamAPICall_t.Invalid);
        }

        private void OnLobbyCreated(Steamworks.LobbyCreated_t pCallback, bool bIOFailure)
        {
            PSIDebug.Log("[" + 513 + " - LobbyCreated] " + bIOFailure + " - " + pCallback.m_eResult + " -- " + pCallback.m_ulSteamIDLobby, false);
            // A failure reports lobby 0 with false; the success path below passes !bIOFailure,
            // which is true there.
            if (bIOFailure || pCallback.m_eResult != Steamworks.EResult.k_EResultOK)
            {
                if (this.lobbyCreationCallback != null)
                {
                    this.lobbyCreationCallback(0, false);
                    this.lobbyCreationCallback = null;
                    return;
                }
            }
            ulong newLobbyIdentifier = pCallback.m_ulSteamIDLobby;
            if (this.lobbyCreationCallback != null)
            {
                this.lobbyCreationCallback(newLobbyIdentifier, !bIOFailure);
                this.lobbyCreationCallback = null;
            }
        }

        public override bool TrySetLobbyGameServer(ulong lobbyIdentifier, string ipAddress, ushort port, BaseLobbyProvider.LobbyAction callback)
        {
            // The dotted IP text is packed into a uint for Steam, and the server is registered
            // with CSteamID.NonSteamGS as its Steam ID; the base result is returned.
            uint ip = global::TSNetwork.IPStringToUInt(ipAddress);
            Steamworks.SteamMatchmaking.SetLobbyGameServer((Steamworks.CSteamID)lobbyIdentifier, ip, (ushort)port, Steamworks.CSteamID.NonSteamGS);
            return base.TrySetLobbyGameServer(lobbyIdentifier, ipAddress, port, callback);
        }

        public override bool TryJoinLobby(ulong lobbyIdentifier, BaseLobbyProvider.LobbyAction callback)
        {
            Steamworks.CSteamID id = (Steamworks.CSteamID)lobbyIdentifier;
            Steamworks.SteamAPICall_t handle = Steamworks.SteamMatchmaking.JoinLobby(id);
            // A new CallResult replaces any earlier one, so only the latest join's result reaches
            // OnLobbyEnter.
            this.OnLobbyEnterCallResult = Steamworks.CallResult<Steamworks.LobbyEnter_t>.Create(OnLobbyEnter);
            this.OnLobbyEnterCallResult.Set(handle, null);
            lobbyJoinCallback = callback;
            return (handle != Steamworks.SteamAPICall_t.Invalid);
        }

        private void OnLobbyEnter(Steamworks.LobbyEnter_t pCallback, bool bIOFailure)
        {
            if (this.lobbyJoinCallback != null)
            {
                // Success requires no I/O failure and a successful enter response code.
                bool entered = !bIOFailure && pCallback.m_EChatRoomEnterResponse == (uint)Steamworks.EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
                this.lobbyJoinCallback(pCallback.m_ulSteamIDLobby, entered);
                this.lobbyJoinCallback = null;
            }
        }

        public override void LeaveLobby(ulong lobbyIdentifier)
        {
            Steamworks.SteamMatchmaking.LeaveLobby((Steamworks.CSteamID)lobbyIdentifier);
        }

        public override bool TrySetLobbyData(ulong lobbyIdentifier, string key, string value, BaseLobbyProvider.LobbyAction callback)
        {
            bool ret = Steamworks.SteamMatchmaking.SetLobbyData((Steamworks.CSteamID)lobbyIdentifier, key, value);
            if(callback != null)
            {
                callback(lobbyIdentifier, ret);
            }
            // Returns the callback's flag; TrySetLobbyGameServer reads it.
            return ret;
        }

        /// <summary>
        /// Steam's GetLobbyData returns an empty string for an unset key, and the callback reports
        /// true whether or not the key was set.
        /// </summary>
        public override string TryGetLobbyData(ulong lobbyIdentifier, string key, BaseLobbyProvider.OnLobbyDataRetrieved callback)
        {
            string value = Steamworks.SteamMatchmaking.GetLobbyData((Steamworks.CSteamID)lobbyIdentifier, key);
            if (callback != null)
            {
                callback(lobbyIdentifier, true, key, value);
            }
            return value;
        }

        public override bool TryGetLobbyGameServer(ulong lobbyIdentifier, BaseLobbyProvider.OnLobbyGameServerRetrieved callback)
        {
            uint gameServerIp;
            ushort gameServerPort;
            Steamworks.CSteamID fakeSteamId;
            // The result is false when the lobby has no game server set; the IP is still converted
            // to text, and the server's Steam ID is discarded.
            bool result = Steamworks.SteamMatchmaking.GetLobbyGameServer((Steamworks.CSteamID)lobbyIdentifier, out gameServerIp, out gameServerPort, out fakeSteamId);
            string gameServerIpString = global::TSNetwork.IPUIntToString(gameServerIp);

            if (callback != null)
                callback(lobbyIdentifier, result, gameServerIpString, gameServerPort);
            return result;
        }

        /// <summary>
        /// The CallResult fields keep pending create and join requests referenced until Steam
        /// answers them.
        /// </summary>
        private Steamworks.CallResult<Steamworks.LobbyCreated_t> OnLobbyCreatedCallResult;
        private BaseLobbyProvider.LobbyAction lobbyCreationCallback;
        private Steamworks.CallResult<Steamworks.LobbyEnter_t> OnLobbyEnterCallResult;
        private BaseLobbyProvider.LobbyAction lobbyJoinCallback;
    }
} // Namespace
