/*
 * Loads two unsigned values from the server into SessionState2.ironCubesInfo and reports them
 * through an answer and completion callbacks. Execute skips the server when values are already
 * cached, unless forceExecution was injected as true. ParseData stores the values and sets the
 * success callback to NotifyLoaded, which marks the task done, passes both values to the answer
 * and calls complete with true.
 */
using System;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

class WalletLoadRequest : BaseService, IAnswerOnComplete<uint[]>, IServiceRequest<bool>, IdListRequest, IAbstractTask, ITask
{
    public WalletLoadRequest()
        : base(ServerOperationCode.LOAD_WALLET)
    { }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    Action<bool> complete;
    bool forceExecution;

    protected override PlayerIOClient.Message SetupMessage()
    {
        return PlayerIOClient.Message.Create("OpenEasterEgg");
    }

    protected override void ParseData(PlayerIOClient.Message message)
    {
        uint[] ironCubesInfo = new uint[2];
        ironCubesInfo[0] = message.GetUInt(0);
        // The signed reading is clamped before the cast, so -5 becomes 0 rather than wrapping to a
        // large uint.
        ironCubesInfo[1] = (uint)Mathf.Clamp(message.GetInt(1), 0, Int32.MaxValue);

        SessionState2.ironCubesInfo = ironCubesInfo;

        CompleteResponse();
    }

    public void Inject(bool value)
    {
        forceExecution = value;
    }

    public IAbstractTask OnComplete(Action<bool> complete)
    {
        // Callbacks are combined, so several completion handlers can wait on one request.
        this.complete += complete;

        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<uint[]> answer)
    {
        this._answer = answer;

        return this;
    }

    public override void Execute()
    {
        if (SessionState2.ironCubesInfo != null && !forceExecution)
            NotifyLoaded();
        else
            base.Execute();
    }

    void CompleteResponse()
    {
        // NotifyLoaded is not called directly here; it runs only when the success callback is
        // invoked.
        _onSuccessCallback = delegate { NotifyLoaded(); };
    }

    void NotifyLoaded()
    {
        {
            isDone = true;
            progress = 1;

            IServiceAnswer<uint[]> answer = _answer as IServiceAnswer<uint[]>;

            if (answer != null && answer.succeed != null)
                answer.succeed(new [] {SessionState2.ironCubesInfo[0], SessionState2.ironCubesInfo[1]});

            if (this.complete != null)
                this.complete(true);
        }
    }
}
