/*
 * Matches Photon operation responses to their callbacks by tagging each request with a new GUID
 * string, and keeps flush callbacks for a PhotonLobbyClient. SendOperation stores the response
 * callback under that id, and HandleResponse invokes it and removes it. Once no callbacks remain,
 * the manager flushes and unregisters itself from the client.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;

sealed class OperationCallbackManager
{
    protected PhotonLobbyClient client;
    Action _actions;
    Dictionary<string, Action<OperationResponse>> _responses = new Dictionary<string, Action<OperationResponse>>();

    public OperationCallbackManager(PhotonLobbyClient lobbyClient)
    {
        client = lobbyClient;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddFlushCallback(Action action)
    {
        _actions += action;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveFlushCallback(Action action)
    {
        _actions -= action;
    }

    public void Disconnect()
    {
        RaiseFlush();
        client.UnregisterLobby(this);
    }

    public void RaiseFlush()
    {
        Action actions;
        lock (this)
        {
            // The delegate is taken and cleared under the lock but invoked outside it, so each
            // registered callback runs once per flush and may add or remove callbacks while
            // running.
            actions = _actions;
            _actions = null;
        }
        if(actions != null)
            actions();
    }

    public void SendOperation(OperationRequest request, Action<OperationResponse> response, Action<Exception> failure, bool retry, byte channelID)
    {
        string responseId = Guid.NewGuid().ToString();
        // Parameter key 0 carries the id, and HandleResponse reads it back from key 0 of the
        // response.
        request.Parameters.Add(0, responseId);
        addResponse(responseId, response);
        
        client.SendOperation(request, failure, retry, channelID);
    }
    
    public void HandleResponse(OperationResponse response)
    {
        string responseId = (string)response.Parameters[0];
     
        if(_responses.ContainsKey(responseId))
            _responses[responseId](response);

        removeResponse(responseId);
    }
    
    private void addResponse(string id, Action<OperationResponse> response)
    {
        if (_responses.ContainsKey(id) == false)
            _responses.Add(id, response);
        else
            _responses[id] += response;
    }
    
    private void removeResponse(string id)
    {
        if (_responses.ContainsKey(id))
            _responses.Remove(id);

        if (_responses.Count == 0)
            Disconnect();
    }
}
