/*
 * Removes a friend by account name. The name goes out as the only request parameter. On a
 * response, the matching entry is removed from the session friend list and the remaining list goes
 * to the answer's succeed callback. Inject and SetAnswer must run before execution.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal sealed class RemoveFriendOperation : NetworkRequestBase, IServiceRequest<string>, IAnswerOnComplete<IList<FriendEntry>>, IRemoveFriendRequest, IServiceRequest
{
    private string accountName;

    public RemoveFriendOperation() : base(PlatoonOperationCode.REMOVE_FRIEND_FAILED, 0) { }

    protected override byte GetOperationCode()
    {
        return 3;
    }

    protected override OperationRequest CreateRequest()
    {
        OperationRequest request = new OperationRequest();
        request.OperationCode = GetOperationCode();

        Dictionary<byte, object> parameters = new Dictionary<byte, object>();
        // Key 1 carries the account name set by Inject.
        parameters[1] = accountName;
        request.Parameters = parameters;

        return request;
    }

    protected override void HandleResponse(OperationResponse response)
    {
        // SetAnswer stores the answer in failureAnswer, so this cast recovers it as the typed
        // answer.
        IServiceAnswer<IList<FriendEntry>> answer = failureAnswer as IServiceAnswer<IList<FriendEntry>>;

        // Matching is by exact string equality on the account name, and Find returns only the
        // first match.
        FriendEntry entryToRemove = PlatoonSession.FriendEntries.Find((entry) => { return entry.AccountName() == accountName; });

        if (entryToRemove != null)
        {
            PlatoonSession.FriendEntries.Remove(entryToRemove);
        }
        else
        {
            // A missing entry is only logged; the callback below still receives the unchanged
            // list.
            Utility.Console.LogError(StringResolver.ResolveString(85241633));
        }

        // AsReadOnly wraps the live list, so receivers see later changes but cannot modify it
        // through this view.
        answer.succeed(PlatoonSession.FriendEntries.AsReadOnly());
    }

    public void Inject(string accountName)
    {
        this.accountName = accountName;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<IList<FriendEntry>> answer)
    {
        failureAnswer = answer;

        return this;
    }
}
