/*
 * Sends the Photon operation that declines a platoon invite, with operation code 12 and the
 * inviter name set by Inject under parameter key 17. On a response the name is dropped from
 * PlatoonSession.pendingInvites. The answer given to SetAnswer, if it has a succeed handler, then receives
 * the name with the remaining pendingInvites entries.
 */
using Svelto.ServiceLayer;

internal sealed class DeclinePlatoonInviteRequest : NetworkRequestBase, IServiceRequest<string>, IAnswerOnComplete<PlayerNameInfo>, IDeclinePlatoonInviteRequest
{
	public DeclinePlatoonInviteRequest() : base(PlatoonOperationCode.DECLINE_PLATOON_INVITE_FAILED, 0) { }

	protected override byte GetOperationCode() { return 12; }

	protected override void HandleResponse(ExitGames.Client.Photon.OperationResponse response)
	{
		// The name is removed whether or not an answer was set.
		PlatoonSession.pendingInvites.Remove(inviterName);

		var ans = failureAnswer as IServiceAnswer<PlayerNameInfo>;
		if (ans != null && ans.succeed != null)
		{
			var info = new PlayerNameInfo(inviterName, PlatoonSession.pendingInvites.ToArray());
			ans.succeed(info);
		}
	}

	protected override ExitGames.Client.Photon.OperationRequest CreateRequest()
	{
		var request = new ExitGames.Client.Photon.OperationRequest();
		request.OperationCode = GetOperationCode();
		request.Parameters = new System.Collections.Generic.Dictionary<byte, object>();
		request.Parameters[17] = inviterName;
		return request;
	}

	public void Inject(string name) { inviterName = name; }

	public IServiceRequest SetAnswer(IServiceAnswer<PlayerNameInfo> answer)
	{
		failureAnswer = answer;
		return this;
	}

	string inviterName;
}
