/*
 * Supplies a PlayerProfile of respawn timing data to the IServiceAnswer set through SetAnswer. If
 * SessionState2 already holds the data, Execute answers synchronously. Otherwise the base class
 * sends a request to the server, and ParseData builds a PlayerProfile from the reply and caches it
 * in SessionState2.respawnTimeData. ParseData then registers SuccessCallback, which passes the
 * answer a new PlayerProfile built from the cached one. Both paths end in DoComplete, which marks
 * the request done with progress 1 and calls the OnComplete listeners with true.
 */
using System;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

sealed class LoadRespawnTimeRequest : BaseService, IServiceRequest, IAnswerOnComplete<PlayerProfile>, LoadPlayerProfileRequest
{
    Action<bool> onComplete;

    bool done;
    public bool isDone
    {
        get { return done; }
    }

    void SetDone(bool value)
    {
        done = value;
    }

    float value;
    public float progress
    {
        get { return value; }
    }

    void SetProgress(float value)
    {
        this.value = value;
    }

    /// <summary>
    /// Listeners accumulate: each call adds one more rather than replacing the previous one.
    /// </summary>
    public Svelto.Tasks.IAbstractTask OnComplete(Action<bool> onComplete)
    {
        this.onComplete += onComplete;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<PlayerProfile> answer)
    {
        this._answer = answer;
        return this;
    }

    public LoadRespawnTimeRequest() : base(ServerOperationCode.LOAD_RESPAWN_TIME_DATA)
    {}

    public override void Execute()
    {
       // On a cache hit no server message is sent.
       if (SessionState2.respawnTimeData != null)
       {
           // The answer is optional: with no answer or no succeed callback, only completion is
           // signalled.
           IServiceAnswer<PlayerProfile> anser = _answer as IServiceAnswer<PlayerProfile>;
           if (anser != null && anser.succeed != null)
               anser.succeed.Invoke(GetRespawnTimeCopy());
           DoComplete();
       }
       else
           base.Execute();
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        return PlayerIOClient.Message.Create(CLOUD_CODE.LOAD_RESPAWN_TIME_DATA);
    }

    protected override void ParseData(PlayerIOClient.Message msg)
    {
        uint index = 0;
        uint count, i;
        // The reply is read in this order: a count followed by that many floats, two ints, one
        // float, then a second count followed by its floats. The index advances after every read,
        // so each field is taken from the next position.
        uint arraySize = msg.GetUInt(index++);
        float[] array = new float[arraySize];
        for (count = 0; count < arraySize; count++)
            array[count] = msg.GetFloat(index++);
        int zhp = msg.GetInt(index++);
        int ma = msg.GetInt(index++);
        float hp = msg.GetFloat(index++);
        uint arraySize2 = msg.GetUInt(index++);
        float[] array2 = new float[arraySize2];
        for (i = 0; i < arraySize2; i++)
            array2[i] = msg.GetFloat(index++);
        PlayerProfile rtd = new PlayerProfile(array, array2, zhp, ma, hp);
        SessionState2.respawnTimeData = rtd;
        // Registers SuccessCallback with the base class as its success callback; it hands the
        // answer a copy of the profile that was just cached.
        _onSuccessCallback = SuccessCallback;
        DoComplete();
    }

    /// <summary>
    /// Builds a separate PlayerProfile object from the cached one's getters, so the answer never
    /// receives the cached instance itself.
    /// </summary>
    PlayerProfile GetRespawnTimeCopy()
    {
        PlayerProfile copy = new PlayerProfile(SessionState2.respawnTimeData.GetTowerRates(),
                                        SessionState2.respawnTimeData.GetKillBonuses(),
                                        SessionState2.respawnTimeData.GetRateStartMinutes(),
                                        SessionState2.respawnTimeData.GetRateEndMinutes(),
                                        SessionState2.respawnTimeData.GetMaxRateMultiplier());
        return copy;
    }

    /// <summary>
    /// This is the only place where the done flag and progress change; they are set to true and 1.
    /// </summary>
    private void DoComplete()
    {
        SetDone(true);
        SetProgress(1);
        if (onComplete != null)
            onComplete(true);
    }

    private void SuccessCallback()
    {
        IServiceAnswer<PlayerProfile> anser = _answer as IServiceAnswer<PlayerProfile>;
        if (anser != null && anser.succeed != null)
            anser.succeed.Invoke(GetRespawnTimeCopy());
    }

}
