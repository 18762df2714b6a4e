/*
 * Accepts a platoon invite for one player and rebuilds the local platoon from the reply. Inject
 * stores the player ID, and CreateRequest sends it as the only parameter. HandleResponse reads the
 * platoon, player, ally, role and leader values from the reply. It then replaces
 * PlatoonSession.Platoon, removes the player from PlatoonSession.Platoons and passes both to the
 * answer given to SetAnswer.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;
using ExitGames.Client.Photon;
using Mothership;

sealed class AcceptPlatoonInviteRequest : NetworkRequestBase, IServiceRequest<string>, IAnswerOnComplete<ItemEntry>, IRequestOperation, IServiceRequest {
    string playerID;

    public AcceptPlatoonInviteRequest() : base(PlatoonOperationCode.ACCEPT_PLATOON_INVITE_FAILED, 0) {}

    protected override byte GetOperationCode() {
        return 11;
    }

    protected override void HandleResponse(OperationResponse response) {
        // The reply's player ID shadows the injected field, and this local value is the one later
        // removed from PlatoonSession.Platoons.
        string platoonID = (string)response.Parameters[(byte)Param.P];
        string playerID = (string)response.Parameters[(byte)Param.ID];
        string[] allies = (string[]) response.Parameters[(byte) Param.AL];
        CubeEntry.MemberRole[] allyRoles = (CubeEntry.MemberRole[]) response.Parameters[(byte) Param.ROLE];
        string leaderID = (string) response.Parameters[(byte) Param.LEADER];

        PlatoonSession.Platoon = new ChatMessage(platoonID, playerID, leaderID);

        // Allies and roles are paired by index, so the role array must have at least as many
        // entries as the ally array.
        for (int i = 0; i < allies.Length; ++i) {
            PlatoonSession.Platoon.AddMember(new CubeEntry(allies[i], allyRoles[i]));
        }

        PlatoonSession.Platoons.Remove(playerID);
        ItemEntry response1 = new ItemEntry((ChatMessage)PlatoonSession.Platoon.Clone(), PlatoonSession.Platoons.ToArray());
        (failureAnswer as IServiceAnswer<ItemEntry>).succeed(response1);
    }

    protected override OperationRequest CreateRequest() {
        OperationRequest request = new OperationRequest();
        request.OperationCode = GetOperationCode();
        request.Parameters = new Dictionary<byte, object>();
        // playerID is sent as it stands, so Inject must have set it before the request is built.
        request.Parameters[(byte)Param.ID] = playerID;
        return request;
    }

    public void Inject(string value)
    {
        playerID = value;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ItemEntry> answer)
    {
        failureAnswer = answer;
        return this;
    }
}
