using Services.Web.PlatoonNetworking;
using Svelto.ServiceLayer;

internal sealed class DeclinePlatoonInviteRequest : NetworkRequestBase, hx, IAnswerOnComplete, IServiceRequest
{
	public DeclinePlatoonInviteRequest()
		: base(PlatoonOperationCode.DECLINE_PLATOON_INVITE_FAILED, 0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override byte __n801cdac2bb952f7f5cb18769()
	{
		return 20;
	}

	protected override void HandleResponse(ExitGames.Client.Photon.OperationResponse response)
	{
		IServiceAnswer serviceAnswer = pendingAnswer as IServiceAnswer;
		if (serviceAnswer != null && serviceAnswer.succeed != null)
		{
			serviceAnswer.succeed();
		}
	}

	protected override ExitGames.Client.Photon.OperationRequest __ndea4260a746937cbab216700()
	{
		ExitGames.Client.Photon.OperationRequest operationRequest = new ExitGames.Client.Photon.OperationRequest();
		operationRequest.OperationCode = __n801cdac2bb952f7f5cb18769();
		return operationRequest;
	}

	public IServiceRequest SetAnswer(IServiceAnswer answer)
	{
		pendingAnswer = answer;
		return this;
	}
}
