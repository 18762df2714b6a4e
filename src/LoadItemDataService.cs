/*
 * Requests item data from the server and parses one RobotRecord from the reply into a
 * CommunityItemModel wrapped in a SessionHolder. Delivery is deferred to a success callback. That
 * callback marks the service finished, sets progress to 1, passes the holder to the answer's
 * succeed, and then notifies _callback with true. Until the callback runs, IsDone reports false
 * and GetProgress reports 0.
 */
using System;
using Services.Web.PlayerIO;
using PlayerIOClient;
using Svelto.ServiceLayer;

/// internal service
internal sealed class LoadItemDataService : BaseService, IAnswerOnComplete<SessionHolder>, ISuccessCallbackTarget, IServiceRequest
{
    private event Action<bool> _callback;
    private bool _isServiceFinished;
    private float _serviceProgress;

    public LoadItemDataService():base((Enum)ServerOperationCode.NEWROBOTSHOP_LOADITEMDATA)
    {
    }

    public bool IsDone()
    {
        return this._isServiceFinished;
    }

    public float GetProgress()
    {
        return this._serviceProgress;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<SessionHolder> answer)
    {
        this._answer = answer;
        return (IServiceRequest)this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create(StringResolver.ResolveString(85248180), new object[0]);
    }

    protected override void ParseData(Message message)
    {
        uint offset = 0;
        SessionHolder response = new SessionHolder();
        RobotRecord record = MessageParser.ReadRecord(message, ref offset);
        response.Session = new CommunityItemModel(record);
        _onSuccessCallback = (Action)(() =>
        {
            IServiceAnswer<SessionHolder> withAnswer = this._answer as IServiceAnswer<SessionHolder>;
            this._isServiceFinished = true;
            this._serviceProgress = 1f;
            if (withAnswer != null && withAnswer.succeed != null)
                withAnswer.succeed(response);
            if (this._callback == null)
                return;
            this._callback(true);
        });
    }
}
