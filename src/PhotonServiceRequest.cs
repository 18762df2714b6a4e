/*
 * Base for requests sent to a game server through the Photon client: subclasses build the request
 * and handle a successful response. Execute, which the constructor sets as the service behaviour's
 * main action, connects through the shared server connection and sends the request. Connection and
 * send errors, and responses with a nonzero code, are reported as failures through the behaviour.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;

internal abstract class PhotonServiceRequest
{
    protected ServiceBehaviour serviceBehaviour;
    protected IServiceFailedAnswer failureAnswer;

    abstract protected byte GetOperationCode();
    abstract protected void OnResponse(OperationResponse answ);
    abstract protected OperationRequest CreateRequest();

    public PhotonServiceRequest(ServerOperationCode myType, int seqIndex)
    {
        serviceBehaviour = new ServiceBehaviour(myType, seqIndex);
        serviceBehaviour.MainBehaviour = Execute;
    }

    protected virtual bool IsEncrypted()
    {
        return false;
    }

    public OperationRequest BuildRequest()
    {
        var operationRequest = this.CreateRequest();

        // Guarantees a non-null parameter table, so the sent request always carries one.
        if (operationRequest.Parameters == null)
        {
            operationRequest.Parameters = new Dictionary<byte, object>();
        }
        return operationRequest;
    }

    public virtual void Execute()
    {
        GameServerConnection.GetInstance().Connect((client) =>
        {
            client.SendOperation(BuildRequest(), _internalParseAnswer, _internalSendError, IsEncrypted(), 0);
        },
        _internalError);
    }

    void _internalError(Exception ex)
    {
        // Connection errors are recorded with the reason "timeout" before the failure is reported.
        serviceBehaviour.serverReason = "timeout";
        _sendAnswerToServiceFailed(ex);
    }

    void _internalParseAnswer(OperationResponse answ)
    {
        switch (answ.ReturnCode)
        {
            // Codes -3 and -2 throw instead of being reported as failures; other codes need a
            // parameter under key 0, or an exception is thrown.
            case -3:
            case -2:
                throw new Exception(answ.DebugMessage);
            default:
                if (answ.Parameters.ContainsKey(0))
                {
                    // With key 0 present, code 0 goes to OnResponse and any other code becomes a
                    // failure carrying the debug message.
                    if (answ.ReturnCode != 0)
                    {
                        _parseError(answ);
                    }
                    else
                    {
                        OnResponse(answ);
                    }
                    break;
                }
                else throw new Exception("weird error");
        }
    }
    
    void _parseError(OperationResponse answ)
    {
        serviceBehaviour.serverReason = answ.DebugMessage;
        _sendAnswerToServiceFailed(new Exception(answ.DebugMessage));
    }

    void _sendAnswerToServiceFailed(Exception x)
    {
        // failureAnswer must not be null here; failures are passed on only when its failed
        // callback is set.
        if (failureAnswer.failed != null)
            serviceBehaviour.Failed(x, failureAnswer, false);
    }

    void _internalSendError(Exception ex)
    {
        _sendAnswerToServiceFailed(ex);
    }
}
