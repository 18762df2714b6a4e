/*
 * Requests a player level from the server with the LOAD_PLAYER_LEVEL operation, reads one unsigned
 * integer from the reply and hands it to the registered answer and completion callbacks. ParseData
 * stores the value and arms the success callback, which then marks the request done and notifies
 * listeners.
 */
using Svelto.ServiceLayer;
using Svelto.Tasks;
using Services.Web.PlayerIO;
using PlayerIOClient;
using System;

internal sealed class PlayerLevelLoader : BaseService, IAnswerOnComplete<uint[]>, LoadLevelRequest {
    public PlayerLevelLoader() : base(ServerOperationCode.LOAD_PLAYER_LEVEL) { }
    public bool isDone {
        get { return _isDone; }
    }
    bool _isDone;
    void SetIsDone(bool value) { _isDone = value; }
    public float progress {
        get { return _progress; }
    }
    float _progress;
    void SetProgress(float value) { _progress = value; }
    /// <summary>
    /// Single-element array because the answer takes uint[]; index 0 holds the level read from the
    /// reply.
    /// </summary>
    uint[] playerLevel = new uint[1];
    protected override Message SetupMessage() {
        return Message.Create(StringResolver.ResolveString(85248085));
    }
    protected override void ParseData(Message message) {
        playerLevel[0] = message.GetUInt(0);
        RegisterSuccessCallback();
    }
    System.Action<bool> onComplete;
    /// <summary>
    /// Returns the request itself so that registration can be chained.
    /// </summary>
    public IAbstractTask OnComplete(System.Action<bool> action) {
        onComplete += action;
        return this;
    }
    public IServiceRequest SetAnswer(IServiceAnswer<uint[]> answer) {
        _answer = (IServiceAnswer<uint[]>)answer;
        return this;
    }
    void RegisterSuccessCallback() {
        _onSuccessCallback = OnSuccess;
    }
    /// <summary>
    /// The answer's succeed callback runs before onComplete, and either one is skipped when absent.
    /// </summary>
    void OnSuccess() {
        SetIsDone(true);
        SetProgress(1.0f);
        var answer = _answer as IServiceAnswer<uint[]>;
        if (answer != null && answer.succeed != null) {
            answer.succeed(playerLevel);
        }
        if (onComplete != null) {
            onComplete(true);
        }
    }
}
