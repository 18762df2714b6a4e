/*
 * Sends a platoon invite as Photon operation 10 and, on response, adds the invitee to the local
 * platoon, first creating that platoon with the sender as a Ready member when none is active.
 * Inject must supply the invite data before the request is built or answered, and SetAnswer the
 * answer that receives the result.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;

sealed class InviteToPlatoonRequest : NetworkRequestBase, IAnswerOnComplete<ChatMessage>, IServiceRequest<InviteToPlatoonData>, IPlatoonRequest
{
    private InviteToPlatoonData _parametersManager;

    public InviteToPlatoonRequest() : base(PlatoonOperationCode.INVITE_TO_PLATOON_FAILED, 0)
    {
    }

    public void Inject(InviteToPlatoonData parametersManager)
    {
        _parametersManager = parametersManager;
    }

    protected override byte GetOperationCode()
    {
        return 10;
    }

    protected override OperationRequest CreateRequest()
    {
        OperationRequest operationRequest = new OperationRequest();
        operationRequest.OperationCode = GetOperationCode();
        // Keys 1, 14 and 15 carry the invited player's id, the sender's id and the sender's name.
        operationRequest.Parameters = new Dictionary<byte, object>();
        (operationRequest.Parameters as Dictionary<byte, object>)[1] = _parametersManager.invitedPlayerIOID;
        (operationRequest.Parameters as Dictionary<byte, object>)[14] = _parametersManager.senderPlayerIOID;
        (operationRequest.Parameters as Dictionary<byte, object>)[15] = _parametersManager.senderPlayerName;
        return operationRequest;
    }

    protected override void HandleResponse(OperationResponse request)
    {
        // Key 16 of the response holds the platoon id, which is used only when a new platoon has
        // to be created.
        string platoonId = (string)(request.Parameters as Dictionary<byte, object>)[16];
        if (PlatoonSession.MyPlatoon == null || !PlatoonSession.MyPlatoon.IsActive())
        {
            PlatoonSession.MyPlatoon = new ChatMessage(platoonId, _parametersManager.senderUserName, _parametersManager.senderPlayerIOID);
            PlatoonSession.MyPlatoon.AddMember(new CubeEntry(_parametersManager.senderUserName, CubeEntry.MemberRole.Ready));
        }
        PlatoonSession.MyPlatoon.AddMember(new CubeEntry(_parametersManager.invitedPlayerIOID, CubeEntry.MemberRole.Invited));
        (failureAnswer as IServiceAnswer<ChatMessage>).succeed((ChatMessage)PlatoonSession.MyPlatoon.Clone());
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ChatMessage> answer)
    {
        failureAnswer = answer;
        return this;
    }
}
