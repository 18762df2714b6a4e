/*
 * Photon request that sends operation 12 with no parameters and, on a reply, calls the succeed
 * callback of the answer given to SetAnswer. That answer is kept in the inherited failureAnswer
 * field, so one object serves both success and failure.
 */
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;

internal sealed class SinglePlayerEndRequest : PhotonServiceRequest, IRequestAnswer, IAnswerOnComplete, IServiceRequest
{
	public SinglePlayerEndRequest()
		: base(ServerOperationCode.SINGLE_PLAYER_END_ERROR, 0)
	{
	}

	protected override byte GetOperationCode()
	{
		return 12;
	}

	protected override void OnResponse(OperationResponse operationResponse)
	{
		IServiceAnswer serviceAnswer = failureAnswer as IServiceAnswer;
		if (serviceAnswer != null && serviceAnswer.succeed != null)
		{
			serviceAnswer.succeed();
		}
	}

	protected override OperationRequest CreateRequest()
	{
		OperationRequest operationRequest = new OperationRequest();
		operationRequest.OperationCode = GetOperationCode();
		return operationRequest;
	}

	public IServiceRequest SetAnswer(IServiceAnswer answer)
	{
		failureAnswer = answer;
		return this;
	}
}
