/*
 * Loads the chat ClientSettings once and caches them in SessionState2.chatSettings. While the
 * cache is empty, Execute sends the server request. Once the cache is filled, Execute answers
 * straight from the cache. ParseData rebuilds the cache from the reply, reading fields in a fixed
 * order by increasing offset. It then sets OnSuccess as the success callback, which hands the
 * cached settings to the answer given by SetAnswer.
 */
using System;
using Services.Web.PlayerIO;
using PlayerIOClient;
using Svelto.ServiceLayer;

/// internal service
internal sealed class LoadChatSettingsService : BaseService, IAnswerOnComplete<ClientSettings>, IChatSettingsRequest, IServiceRequest
{
    public LoadChatSettingsService() : base((Enum)ServerOperationCode.LOAD_CHAT_SETTINGS)
    {
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create(StringResolver.ResolveString(85249605), new object[0]);
        return message;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ClientSettings> answer)
    {
        this._answer = answer;
        return (IServiceRequest)this;
    }

    public override void Execute()
    {
        if (SessionState2.chatSettings == null)
            base.Execute();
        else
        {
            IServiceAnswer<ClientSettings> answer = this._answer as IServiceAnswer<ClientSettings>;
            if (answer == null || answer.succeed == null)
                return;
            answer.succeed(SessionState2.chatSettings);
        }
    }

    protected override void ParseData(Message message)
    {
        SessionState2.chatSettings = new ClientSettings();
        uint offset = 0;
        // Reply layout: a count N, then N pairs of tag key and text to localize, then the login
        // tag, the sound flag and the music flag. With N = 2, the pairs sit at offsets 1–4, the
        // login tag at 5, and the booleans at 6 and 7.
        int globalTagCount = message.GetInt(offset++);
        for (int i = 0; i < globalTagCount; i++)
        {
            string tagKey = message.GetString(offset++);
            SessionState2.chatSettings.Values[tagKey] = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(message.GetString(offset++));
        }

        string tagOnLogin = message.GetString(offset++);
        // A login tag that is not one of the parsed keys falls back to a fixed resolved locale
        // string.
        if (SessionState2.chatSettings.Values.ContainsKey(tagOnLogin))
        {
            SessionState2.chatSettings.Locale = tagOnLogin;
        }
        else
        {
            SessionState2.chatSettings.Locale = StringResolver.ResolveString(85316904);
        }

        SessionState2.chatSettings.SoundEnabled = message.GetBoolean(offset++);
        SessionState2.chatSettings.MusicEnabled = message.GetBoolean(offset++);
        _onSuccessCallback = OnSuccess;
    }

    private void OnSuccess()
    {
        IServiceAnswer<ClientSettings> answer = this._answer as IServiceAnswer<ClientSettings>;
        if (answer == null || answer.succeed == null)
            return;
        answer.succeed(SessionState2.chatSettings);
    }
}
