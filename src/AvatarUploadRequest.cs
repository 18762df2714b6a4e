/*
 * Uploads an icon entry and hands the server's reply state to the caller's answer. The entry is
 * injected first, SetupMessage packs it into a PlayerIO message, and ParseData builds the success
 * callback that the base class runs later.
 */
using PlayerIOClient;
using Svelto.ServiceLayer;
using Services;
using Services.Web.PlayerIO;

sealed class AvatarUploadRequest : BaseService, IAnswerOnComplete<UploadResponseState>, IServiceRequest<IconEntry>, RobotUploadRequest, IServiceRequest
{
    IconEntry _entry;

    public AvatarUploadRequest()
        : base(ServerOperationCode.GENERIC_FAIL)
    { }

    public void Inject(IconEntry message)
    {
        _entry = message;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<UploadResponseState> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        // Values are added in this order: id, name, description, the icon as PNG bytes, then the
        // build from the settings. Inject must have been called before, since every value comes
        // from _entry.
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85247363));
        message.Add(_entry.GetId());
        message.Add(_entry.GetName());
        message.Add(_entry.GetDescription());
        message.Add(_entry.GetIcon().EncodeToPNG());
        message.Add(GA.SettingsGA.Build);
        return message;
    }

    protected override void ParseData(PlayerIOClient.Message msg)
    {
        UploadResponseState responseState = (UploadResponseState)msg.GetInt(1);
        // The answer is invoked only when the base class runs this callback, and only if a succeed
        // handler is set.
        _onSuccessCallback = () =>
        {
            IServiceAnswer<UploadResponseState> answer = _answer as IServiceAnswer<UploadResponseState>;
            if (answer != null && answer.succeed != null)
                answer.succeed(responseState);
        };
    }
}
