using Svelto.ServiceLayer;
using System.Collections.Generic;

sealed class SocialSettingsRequest : NetworkRequestBase, IAnswerOnComplete<Dictionary<string, object>>, xw, IServiceRequest
{
    public SocialSettingsRequest() : base(PlatoonOperationCode.GET_SOCIAL_SETTINGS_FAILED, 0)
    {
    }

    public override void Execute()
    {
        if (PlatoonSession.kns != null)
            (vaa as IServiceAnswer<Dictionary<string, object>>).succeed(PlatoonSession.kns);
        else
            base.Execute();
    }

    protected override byte __n801cdac2bb952f7f5cb18769()
    {
        return 24;
    }

    protected override ExitGames.Client.Photon.OperationRequest __ndea4260a746937cbab216700()
    {
        return new ExitGames.Client.Photon.OperationRequest() { OperationCode = __n801cdac2bb952f7f5cb18769() };
    }

    protected override void HandleResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
        var tmpEnemeyData = (Dictionary<string, object>)operationResponse.Parameters[30];
        PlatoonSession.kns = tmpEnemeyData;
        (vaa as IServiceAnswer<Dictionary<string, object>>).succeed(tmpEnemeyData);
    }

    public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<string, object>> answer)
    {
        vaa = answer;

        return this;
    }
}
