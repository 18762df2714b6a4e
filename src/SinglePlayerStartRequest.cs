/*
 * Sends an encrypted Photon operation 13 that carries the float from Inject under parameter key 5.
 * The answer given to SetAnswer is stored in failureAnswer, and OnResponse calls that answer's
 * succeed callback with no arguments, whatever the response contains.
 */
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class SinglePlayerStartRequest : PhotonServiceRequest, IServiceRequest<float>, ISinglePlayerRequest, IAnswerOnComplete, IServiceRequest
{
	private float startValue;

	public SinglePlayerStartRequest() : base(ServerOperationCode.SINGLE_PLAYER_START_ERROR, 0)
	{
	}

	[SpecialName]
	protected override bool IsEncrypted()
	{
		return true;
	}

	/// <summary>
	/// If Inject is never called, startValue stays 0 and CreateRequest sends 0.
	/// </summary>
	public void Inject(float value)
	{
		this.startValue = value;
	}

	[SpecialName]
	protected override byte GetOperationCode()
	{
		return 13;
	}

	protected override void OnResponse(OperationResponse response)
	{
		IServiceAnswer serviceAnswer = this.failureAnswer as IServiceAnswer;
		if (serviceAnswer != null && serviceAnswer.succeed != null)
		{
			serviceAnswer.succeed();
		}
	}

	protected override OperationRequest CreateRequest()
	{
		OperationRequest operationRequest = new OperationRequest();
		operationRequest.OperationCode = this.GetOperationCode();
		Dictionary<byte, object> dictionary = new Dictionary<byte, object>();
		dictionary.Add(5, this.startValue);
		operationRequest.Parameters = dictionary;
		return operationRequest;
	}

	public IServiceRequest SetAnswer(IServiceAnswer answer)
	{
		this.failureAnswer = answer;
		return this;
	}
}
