/// <summary>
/// Sends the injected social settings dictionary to the relay server as operation 25, and records
/// it as the session's remote player social settings before sending. Replies are ignored, and
/// SetAnswer only stores a failure answer.
/// </summary>
internal sealed class SetSocialSettingsRequest : NetworkRequestBase, Svelto.ServiceLayer.IServiceRequest<System.Collections.Generic.Dictionary<string, object>>, ISocialSettingsRequest, Svelto.ServiceLayer.IAnswerOnComplete, Svelto.ServiceLayer.IServiceRequest
{
    System.Collections.Generic.Dictionary<string, object> _socialSettings;

    public SetSocialSettingsRequest() : base(PlatoonOperationCode.SET_SOCIAL_SETTINGS_FAILED, ServerType.RelayServer)
    {

    }

    public override void Execute()
    {
        if (PlatoonSession.RemotePlayerSocialSettings == null)
            PlatoonSession.RemotePlayerSocialSettings = new System.Collections.Generic.Dictionary<string, object>();

        // The session then refers to the same dictionary instance this request was injected with,
        // replacing any previous one.
        PlatoonSession.RemotePlayerSocialSettings = this._socialSettings;

        base.Execute();
    }

    protected override byte GetOperationCode()
    {
        return 25;
    }

    protected override ExitGames.Client.Photon.OperationRequest CreateRequest()
    {
        ExitGames.Client.Photon.OperationRequest operationRequest = new ExitGames.Client.Photon.OperationRequest();

        var message = new System.Collections.Generic.Dictionary<byte, object>();
        // Parameter key 30 carries the whole settings dictionary.
        message[30] = this._socialSettings;

        operationRequest.Parameters = message;
        operationRequest.OperationCode = this.GetOperationCode();

        return operationRequest;
    }

    /// <summary>
    /// Empty, so a successful response changes nothing.
    /// </summary>
    protected override void HandleResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
    }

    public void Inject(System.Collections.Generic.Dictionary<string, object> data)
    {
        this._socialSettings = data;
    }

    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer answer)
    {
        this.failureAnswer = answer;

        return this;
    }
}
