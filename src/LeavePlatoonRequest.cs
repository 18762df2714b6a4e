/*
 * Sends a Photon operation with code 13 and, when the reply arrives, may reset the shared
 * PlatoonSession.currentPlatoon before handing the stored answer the result of currentPlatoon.Clone(). SetAnswer must
 * run before a response is handled, because HandleResponse reads the answer it stored.
 */
using System;
using ExitGames.Client.Photon;
using Services.Web.Photon;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

#pragma warning disable

#pragma warning restore
internal sealed class LeavePlatoonRequest : NetworkRequestBase, Svelto.ServiceLayer.IAnswerOnComplete<ChatMessage>, IPlatoonCallback, Svelto.ServiceLayer.IServiceRequest
{
    public LeavePlatoonRequest()
        : base(PlatoonOperationCode.LEAVE_PLATOON_FAILED, 0)
    {
    }
    /// <summary>
    /// currentPlatoon is replaced by a fresh ChatMessage only when currentPlatoon.HasPlatoon() is true and currentPlatoon.GetId() equals the
    /// string in response parameter 16. Otherwise it is left as it is. Either way the answer
    /// receives Clone()'s result rather than the shared instance.
    /// </summary>
    protected override void HandleResponse(ExitGames.Client.Photon.OperationResponse response)
    {
        string tos = (string)response.Parameters[(byte)16];
        if (PlatoonSession.currentPlatoon.HasPlatoon() && PlatoonSession.currentPlatoon.GetId() == tos)
            PlatoonSession.currentPlatoon = new ChatMessage();
        (this.failureAnswer as IServiceAnswer<ChatMessage>).succeed.Invoke((ChatMessage) PlatoonSession.currentPlatoon.Clone());
    }

    protected override ExitGames.Client.Photon.OperationRequest CreateRequest()
    {
        return new OperationRequest
        {
            OperationCode = (byte)this.GetOperationCode()
        };
    }

    protected override byte GetOperationCode()
    {
        return (byte) 13;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ChatMessage> answer)
    {
        this.failureAnswer = answer;

        return this;
    }
}
