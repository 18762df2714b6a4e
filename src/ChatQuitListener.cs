/*
 * On application quit, disconnects every listed PlayerIO connection that is still connected,
 * skipping null entries.
 */
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;

public class ChatQuitListener : MonoBehaviour
{
    public List<Connection> connections = new List<Connection>();

    private void OnApplicationQuit()
    {
        foreach (var connection in connections)
        {
            if (connection != null && connection.Connected)
            {
                connection.Disconnect();
            }
        }
    }
}
