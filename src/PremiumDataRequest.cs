/*
 * Requests the player's remaining premium time from the server and keeps it in a session-wide
 * cache. Later requests can then be answered locally by subtracting the time elapsed since the
 * last server call. Execute chooses between the server and the cache, and ParseData stores a
 * server reply and prepares the success callback.
 */
using System;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class PremiumDataRequest : BaseService, IAnswerOnComplete<TimeSpan>, IPremiumRequestMarker, IServiceRequest, IAbstractTask, ITask
{
    Action<bool> _onComplete;
    bool _isDone;
    float _progress;

    public PremiumDataRequest() 
        : base(ServerOperationCode.LOAD_PREMIUM_DATA)
    {}

    public bool isDone
    {
        get
        {
            return _isDone;
        }
    }

    void SetIsDone(bool a)
    {
        _isDone = a;
    }

    public float progress
    {
        get
        {
            return _progress;
        }
    }

    void SetProgress(float a)
    {
        _progress = a;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<TimeSpan> a)
    {
        _answer = a;
        return this;
    }

    public IAbstractTask OnComplete(Action<bool> a)
    {
        // Completion handlers accumulate, and each is called with true when the request completes.
        _onComplete += a;

        return this;
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85248061));

        return message;
    }

    public void ResetPremiumCache()
    {
        // The next Execute then builds a fresh cache entry.
        SessionState2.premiumData = null;
    }

    public override void Execute()
    {
        if (SessionState2.premiumData == null)
            SessionState2.premiumData = new PremiumCacheEntry();

        // A remaining time of TimeSpan.MaxValue, or a clock earlier than the last call's stamp,
        // sends the request to the server.
        if (SessionState2.premiumData.premiumRemainingTime == TimeSpan.MaxValue)
        {
            base.Execute();
        }
        else if (DateTime.UtcNow < SessionState2.premiumData.lastCallMadeAt)
        {
            base.Execute();
        }
        else
        {
            IServiceAnswer<TimeSpan> serviceAnswer = _answer as IServiceAnswer<TimeSpan>;
            if (serviceAnswer != null && serviceAnswer.succeed != null)
            {
                // With two hours cached and 30 minutes elapsed the answer is 90 minutes. Once the
                // elapsed time passes the cached time, the answer is zero.
                TimeSpan delta = DateTime.UtcNow - SessionState2.premiumData.lastCallMadeAt;
                if (delta > SessionState2.premiumData.premiumRemainingTime)
                {
                    serviceAnswer.succeed(new TimeSpan());
                }
                else
                {
                    serviceAnswer.succeed(SessionState2.premiumData.premiumRemainingTime - delta);
                }
            }
            SetIsDone(true);
            SetProgress(1f);
            if (_onComplete != null)
                _onComplete(true);
        }
    } 

    protected override void ParseData(PlayerIOClient.Message message)
    {
        // The four integers are read as days, hours, minutes and seconds.
        TimeSpan premiumRemainingTime = new TimeSpan(message.GetInt(0u), message.GetInt(1u), message.GetInt(2u), message.GetInt(3u));
        SessionState2.premiumData.premiumRemainingTime = premiumRemainingTime;

        if (premiumRemainingTime.TotalSeconds > 0)
        {
            SessionState2.premiumData.lastCallMadeAt = DateTime.UtcNow;
        }
        else
        {
            // With no time left the stamp becomes DateTime.MinValue, so the cache path sees a huge
            // elapsed time and answers zero.
            SessionState2.premiumData.lastCallMadeAt = DateTime.MinValue;
        }

        // The answer is stored as _onSuccessCallback rather than sent here.
        _onSuccessCallback = () =>
        {
            IServiceAnswer<TimeSpan> serviceAnswer = _answer as IServiceAnswer<TimeSpan>;
            SetIsDone(true);
            SetProgress(1f);
            if (serviceAnswer != null && serviceAnswer.succeed != null)
            {
                serviceAnswer.succeed(premiumRemainingTime);
            }
            if (_onComplete != null)
                _onComplete(true);
        };
    }
}
