/*
 * Contracts for client and server connections, their status callbacks, startup, a timeout watcher
 * told of each update, and a native async message callback.
 */
using System.Runtime.InteropServices;

public interface IConnectionStatusHandlerClient
{
    void OnConnectionFailed(string reason);
    void OnConnectionLost();
    void OnDisconnected();
}

public interface IConnectionStatusHandlerServer
{
    void OnPlayerConnected(int playerId);
    void OnPlayerDisconnected(int playerId);
}

public interface INetworkConnectionClient
{
    void Connect(string host, int port);
    void Disconnect();
}

public interface INetworkConnectionServer
{
    void StartServer(int maxConnections, int port, bool useNat);
    void StopServer();
}

public interface INetworkInitialisation
{
    void Start();
}

public interface IDisconnectClientOnTimeOut
{
    void NotifyUpdateRecieved();
    void Disable();
}

/// <summary>
/// Cdecl lets native code call this delegate; keep the delegate instance referenced while native
/// code holds its pointer, or the garbage collector may reclaim it.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void AsyncMessageDelegate(uint messageId, string message);
