/*
 * Base for Photon requests: subclasses supply the operation code, build the request and handle a
 * successful response. Execute first obtains the profile's callback manager and then sends the
 * built request. Replies pass through OnOperationResponse, which separates success from error, and
 * every failure ends in HandleFailure.
 */
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;
using System;
using System.Collections.Generic;

internal abstract class NetworkRequestBase
{
	protected PhotonOperation requestBehaviour;

	protected IServiceFailedAnswer failureAnswer;

	protected abstract byte GetOperationCode();

	protected abstract void HandleResponse(OperationResponse operationResponse);

	protected abstract OperationRequest CreateRequest();

	/// <summary>
	/// Points the operation's main behaviour at Execute and gives it a cancel alternative that does
	/// nothing.
	/// </summary>
	public NetworkRequestBase(PlatoonOperationCode operationCode, int value)
	{
		requestBehaviour = new PhotonOperation(operationCode, value);
		requestBehaviour.MainBehaviour = Execute;
		requestBehaviour.SetAlternativeBehaviourAsCancel(delegate
		{
		}, StringResolver.ResolveString(85309124));
	}

	public OperationRequest BuildRequest()
	{
		OperationRequest operationRequest = CreateRequest();
		// Guarantees a non-null parameter dictionary, so subclasses can leave it unset.
		if (operationRequest.Parameters == null)
		{
			operationRequest.Parameters = new Dictionary<byte, object>();
		}
		return operationRequest;
	}

	public virtual void Execute()
	{
		GameServiceProxy.GetInstance().RequestProfile(delegate(OperationCallbackManager callbackManager)
		{
			callbackManager.SendOperation(BuildRequest(), OnOperationResponse, delegate(Exception exception)
			{
				HandleFailure(exception);
			}, false, 0);
		}, delegate(Exception exception)
		{
			// Only a failure to get the profile records its message as the server reason at this
			// point.
			requestBehaviour.serverReason = exception.Message;
			HandleFailure(exception);
		});
	}

	private void OnOperationResponse(OperationResponse operationResponse)
	{
		switch (operationResponse.ReturnCode)
		{
		// Return codes -3 and -2 throw instead of reporting through the failure answer, as does a
		// reply lacking parameter 0; that check comes before the return-code check, so error
		// replies must carry parameter 0 too.
		case -3:
		case -2:
			throw new Exception(operationResponse.DebugMessage);
		}
		if (!operationResponse.Parameters.ContainsKey(0))
		{
			throw new Exception(StringResolver.ResolveString(85240739));
		}
		if (operationResponse.ReturnCode != 0)
		{
			// Any other non-zero code, e.g. 5, is stored as the error code, with the debug message
			// as the reason.
			OnOperationError(operationResponse);
		}
		else
		{
			HandleResponse(operationResponse);
		}
	}

	private void OnOperationError(OperationResponse operationResponse)
	{
		requestBehaviour.SetErrorCode((ServerErrorCode)operationResponse.ReturnCode);
		requestBehaviour.serverReason = operationResponse.DebugMessage;
		HandleFailure(new Exception(operationResponse.DebugMessage));
	}

	protected virtual void HandleFailure(Exception exception)
	{
		// failureAnswer must be set before Execute; if it has no failed callback, the failure is
		// dropped.
		if (failureAnswer.failed != null)
		{
			requestBehaviour.Failed(exception, failureAnswer, false);
		}
	}
}
