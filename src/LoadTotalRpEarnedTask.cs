/*
 * Requests the total RP earned from the server and reports it both as a service answer and as a
 * task completion. ParseData stores the value read from position 0 in a one-element array. It then
 * sets a success callback that marks the task done, passes that array to the answer and calls the
 * completion handlers with true.
 */
using System;
using PlayerIOClient;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using Services;
using Services.Web.PlayerIO;

sealed class LoadTotalRpEarnedTask : BaseService, IAnswerOnComplete<uint[]>, TotalRPEarnedRequest, IServiceRequest, IAbstractTask, ITask
{
    Action<bool> _onCompleteCallback;
    bool _isDone;
    float _progress;
    /// <summary>
    /// The same one-element array is reused for every reply and handed to the answer as is, so
    /// callers read the value at index 0.
    /// </summary>
    uint[] _totalRpEarned = new uint[1];

    public LoadTotalRpEarnedTask()
        : base(ServerOperationCode.LOAD_TOTAL_RP_EARNED)
    { }
    
    public bool isDone
    {
        get
        {
            return _isDone;
        }
    }

    void setIsDone(bool val)
    {
        _isDone = val;
    }
    
    public float progress
    {
        get
        {
            return _progress;
        }
    }

    void setProgress(float val)
    {
        _progress = val;
    }

    protected override Message SetupMessage()
    {
        return PlayerIOClient.Message.Create(StringResolver.ResolveString(85248517));
    }

    protected override void ParseData(PlayerIOClient.Message msg)
    {
        _totalRpEarned[0] = msg.GetUInt(0);
        setSuccessCallback();
    }
    
    public IAbstractTask OnComplete(Action<bool> onComplete)
    {
        this._onCompleteCallback += onComplete;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<uint[]> answer)
    {
        _answer = answer;

        return this;
    }

    void setSuccessCallback()
    {
        _onSuccessCallback = () =>
        {
            setIsDone(true);
            setProgress(1);

            var answer = _answer as IServiceAnswer<uint[]>;
            if (answer != null && answer.succeed != null)
                answer.succeed(_totalRpEarned);

            if (_onCompleteCallback != null)
                _onCompleteCallback(true);
        };
    }
}
