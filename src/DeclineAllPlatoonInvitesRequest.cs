/*
 * Sends a parameterless Photon operation with code 20 to decline all platoon invites. When a
 * response arrives, the succeed handler of the answer stored by SetAnswer is invoked, if one
 * exists.
 */
using Services.Web.PlatoonNetworking;
using Svelto.ServiceLayer;

internal sealed class DeclineAllPlatoonInvitesRequest : NetworkRequestBase, IDeclineAllPlatoonInvitesRequest, IAnswerOnComplete, IServiceRequest
{
	public DeclineAllPlatoonInvitesRequest()
		: base(PlatoonOperationCode.DECLINE_PLATOON_INVITE_FAILED, 0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override byte GetOperationCode()
	{
		return 20;
	}

	protected override void HandleResponse(ExitGames.Client.Photon.OperationResponse response)
	{
		// SetAnswer stores the answer in failureAnswer; if none was set, nothing is called.
		IServiceAnswer serviceAnswer = failureAnswer as IServiceAnswer;
		if (serviceAnswer != null && serviceAnswer.succeed != null)
		{
			serviceAnswer.succeed();
		}
	}

	protected override ExitGames.Client.Photon.OperationRequest CreateRequest()
	{
		ExitGames.Client.Photon.OperationRequest operationRequest = new ExitGames.Client.Photon.OperationRequest();
		operationRequest.OperationCode = GetOperationCode();
		return operationRequest;
	}

	public IServiceRequest SetAnswer(IServiceAnswer answer)
	{
		failureAnswer = answer;
		// Returning this lets the caller chain further calls.
		return this;
	}
}
