/*
 * Sends a platoon member status change as operation code 17 and, when the response arrives,
 * applies the change to the local platoon. HandleResponse sets the injected player's status on
 * PlatoonSession.platoon. It then passes a clone of the platoon, cast to ChatMessage, to the
 * answer that SetAnswer stored in failureAnswer.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;

sealed class PlatoonMemberStatusRequest : NetworkRequestBase, IAnswerOnComplete<ChatMessage>, IServiceRequest<BufPlatoonMemberStatusChange>, IPlatoonMemberStatusRequest, IServiceRequest
{
    BufPlatoonMemberStatusChange _data;

    public PlatoonMemberStatusRequest()
        : base(PlatoonOperationCode.SET_PLATOON_MEMBER_STATUS_FAILED, 0)
    { }

    protected override byte GetOperationCode()
    {
        return 17;
    }

    override protected void HandleResponse(OperationResponse opResponse)
    {
        PlatoonSession.platoon.SetMemberStatus(_data.playerId, _data.status);
        ((IServiceAnswer<ChatMessage>)failureAnswer).succeed((ChatMessage)PlatoonSession.platoon.Clone());
    }

    protected override OperationRequest CreateRequest()
    {
        OperationRequest opRequest = new OperationRequest();
        opRequest.OperationCode = GetOperationCode();
        opRequest.Parameters = new Dictionary<byte, object>();
        ((Dictionary<byte, object>)opRequest.Parameters)[3] = _data.status;

        return opRequest;
    }

    public void Inject(BufPlatoonMemberStatusChange data)
    {
        _data = data;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ChatMessage> answer)
    {
        failureAnswer = answer;

        return this;
    }
}
