/*
 * Sends a request carrying a cube type record's id and name plus the game build, and reports the
 * server's boolean result. Inject must run before the message is set up, since SetupMessage reads
 * the copied record. ParseData does not answer at once. It stores a callback that marks the task
 * done at full progress, passes the result to the answer's succeed handler when there is one, then
 * raises the OnComplete handlers with true.
 */
using System;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class ServerRequest : Services.Web.PlayerIO.BaseService, IAnswerOnComplete<bool>, IServiceRequest<CubeTypeRecord>, AbuseReportRequest, IServiceRequest, IAbstractTask, ITask
{
    CubeTypeRecord _data;
    event Action<bool> _onComplete;
    bool _isDone;
    float _progress;

    public ServerRequest() : base(ServerOperationCode.GENERIC_FAIL)
    {
    }

    public bool isDone
    {
        get { return _isDone; }
        private set { _isDone = value; }
    }

    public float progress
    {
        get { return _progress; }
        private set { _progress = value; }
    }

    /// <summary>
    /// Handlers accumulate, and the method returns this for chaining.
    /// </summary>
    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    public void Inject(CubeTypeRecord record)
    {
        // Only Id and Name are copied into a new record, so later field changes on the caller's
        // record do not reach the message.
        _data = new CubeTypeRecord();
        _data.Id = record.Id;
        _data.Name = record.Name;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<bool> answer)
    {
        _answer = answer;
        return this;
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85247301));
        message.Add(_data.Id);
        message.Add(_data.Name);
        message.Add(GA.SettingsGA.Build);
        return message;
    }

    protected override void ParseData(PlayerIOClient.Message message)
    {
        uint index = 0u;
        bool success = message.GetBoolean(index++);

        _onSuccessCallback = () =>
        {
            IServiceAnswer<bool> answer = _answer as IServiceAnswer<bool>;

            isDone = true;
            progress = 1f;

            if (answer != null && answer.succeed != null)
            {
                answer.succeed(success);
            }

            if (_onComplete != null)
            {
                _onComplete(true);
            }
        };
    }
}
