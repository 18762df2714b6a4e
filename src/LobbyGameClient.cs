/*
 * Lobby client component that sets up an id registry and a lobby request handler; its lobby-server
 * callback only logs a message.
 */
using System;
using UnityEngine;

public sealed class LobbyGameClient : MonoBehaviour
{
    private INetworkEventHandler m_ClientRole;
    private IdRegistry m_IdRegistry;
    private ICommandDispatcher m_EventDispatcher;

    private void instantiateObjects()
    {
        this.m_IdRegistry = new IdRegistry();
        // The handler is given this client's registry through benchmarkClientData, so both share
        // one instance.
        m_ClientRole = new LobbyRequestHandler();
        (m_ClientRole as LobbyRequestHandler).benchmarkClientData = this.m_IdRegistry;
    }

    private void m_Client_callback_fromLobbyServer()
    {
        Utility.Console.Log("GroveGameClient.m_Client_callback_fromLobbyServer - Ignoring client request for test");
    }
}
