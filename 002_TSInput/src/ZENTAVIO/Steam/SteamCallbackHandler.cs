/*
 * A MonoBehaviour that holds a Steam callback for lobby join requests while it is enabled. After a
 * successful lobby join it asks the lobby provider for the lobby's game server, then fetches this
 * machine's public IP. When the server address equals that public IP and the lobby's "lanIP" value
 * shares its first three dotted parts with the local adapter's address, it switches to the LAN
 * address before loading the lobby.
 */
using System;
using UnityEngine;

namespace ZENTAVIO.Steam
{
    public class SteamCallbackHandler : MonoBehaviour
    {
        private void OnEnable()
        {
            m_GameLobbyJoinRequested = Steamworks.Callback<Steamworks.GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);
        }

        private void OnDisable()
        {
            // Creation in OnEnable and unregistering here keep the callback alive only while the
            // component is enabled; nulling the field lets a later OnEnable create a fresh one.
            m_GameLobbyJoinRequested.Unregister();
            m_GameLobbyJoinRequested = null;
        }

        private void OnGameLobbyJoinRequested(Steamworks.GameLobbyJoinRequested_t param)
        {
        }


        private void OnLobbyJoined(ulong lobbyIdentifier, bool didSucceed)
        {
            if (didSucceed)
            {
                ConnectToLobby(lobbyIdentifier);
            }
        }

        private void ConnectToLobby(ulong lobbyIdentifier)
        {
            ZENTAVIO.PSI.InternalInstance.Lobby.TryGetLobbyGameServer(lobbyIdentifier, OnGetLobbyGameServerData);
        }

        private void OnGetLobbyGameServerData(ulong lobbyIdentifier, bool didSucceed, string ipAddress, ushort port)
        {
            if (!didSucceed)
            {
                return;
            }
            global::TSNetwork.GetRemoteIPAddress((string remoteIp) => {
                string localIp = ZENTAVIO.PSI.InternalInstance.Lobby.TryGetLobbyData(lobbyIdentifier, "lanIP", null);
                // Both strings are split on '.' and their first three parts compared, so both must
                // be dotted IPv4 text with at least three parts; for example, a.b.c.20 and a.b.c.7
                // match.
                string[] localIpParts = localIp.Split(new char[]
                {
                    '.'
                });
                string[] localNetworkAdapterparts = global::TSNetwork.LocalIPAddress.Split(new char[]
                {
                    '.'
                });
                if (ipAddress == remoteIp && (localIpParts[0] == localNetworkAdapterparts[0] && localIpParts[1] == localNetworkAdapterparts[1]) && localIpParts[2] == localNetworkAdapterparts[2])
                {
                    ipAddress = localIp;
                }
                this.LoadLobby();
            }, false);
        }

        private void LoadLobby()
        {
        }

        private Steamworks.Callback<Steamworks.GameLobbyJoinRequested_t> m_GameLobbyJoinRequested;
    }
} // Namespace
