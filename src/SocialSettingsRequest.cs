/*
 * Loads the social settings dictionary through Photon operation 24 and caches it in
 * PlatoonSession.socialSettings, so later Execute calls answer from the cache without sending a
 * request.
 */
using Svelto.ServiceLayer;
using System.Collections.Generic;

sealed class SocialSettingsRequest : NetworkRequestBase, IAnswerOnComplete<Dictionary<string, object>>, ILoadSocialSettingsRequest, IServiceRequest
{
    public SocialSettingsRequest() : base(PlatoonOperationCode.GET_SOCIAL_SETTINGS_FAILED, 0)
    {
    }

    public override void Execute()
    {
        if (PlatoonSession.socialSettings != null)
            (failureAnswer as IServiceAnswer<Dictionary<string, object>>).succeed(PlatoonSession.socialSettings);
        else
            base.Execute();
    }

    protected override byte GetOperationCode()
    {
        return 24;
    }

    protected override ExitGames.Client.Photon.OperationRequest CreateRequest()
    {
        return new ExitGames.Client.Photon.OperationRequest() { OperationCode = GetOperationCode() };
    }

    protected override void HandleResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
        // The dictionary is read from response parameter 30, and it is cached before the answer is
        // invoked, so a handler that runs another request already sees the cached copy.
        var tmpEnemeyData = (Dictionary<string, object>)operationResponse.Parameters[30];
        PlatoonSession.socialSettings = tmpEnemeyData;
        (failureAnswer as IServiceAnswer<Dictionary<string, object>>).succeed(tmpEnemeyData);
    }

    public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<string, object>> answer)
    {
        // The answer is stored in the inherited failureAnswer field, which both the cached path
        // and the response path deliver through.
        failureAnswer = answer;

        return this;
    }
}
