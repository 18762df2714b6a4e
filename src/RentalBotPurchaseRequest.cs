/*
 * Service request that buys a rental bot through the PURCHASE_RENTAL_BOT server operation. The
 * caller injects the transaction state and an answer. SetupMessage sends the transaction id, type
 * and build, and ParseData decodes the reply into a TransactionResult. Completion is deferred:
 * ParseData only stores a success callback, and when that callback runs it marks the task done,
 * reports the result to the answer and then notifies OnComplete subscribers with true.
 */
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;

internal sealed class RentalBotPurchaseRequest : Services.Web.PlayerIO.BaseService, IAnswerOnComplete<TransactionResult>, IServiceRequest<RobotShopTransactionState>, IRentalBotPurchaseRequest, IServiceRequest, Svelto.Tasks.IAbstractTask, Svelto.Tasks.ITask
{
    RobotShopTransactionState _message;
    event Action<bool> _onCompleteCallback;
    bool _isDone;
    float _progress;

    public RentalBotPurchaseRequest()
        : base(ServerOperationCode.PURCHASE_RENTAL_BOT)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    void RegisterOnComplete(Action<bool> callback)
    {
        this._onCompleteCallback += callback;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    void UnregisterOnComplete(Action<bool> callback)
    {
        this._onCompleteCallback -= callback;
    }

    public bool isDone
    {
        get { return this._isDone; }
        private set
        {
            this._isDone = value;
        }
    }

    public float progress
    {
        get { return this._progress; }
        private set
        {
            this._progress = value;
        }
    }

    public IAbstractTask OnComplete(Action<bool> callback)
    {
        // Returns this so the call can be chained; subscribers receive true once the success
        // callback runs.
        _onCompleteCallback += callback;
        return this;
    }

    public void Inject(RobotShopTransactionState sendData)
    {
        // Keeps its own RobotShopTransactionState built from the given one rather than the
        // caller's object.
        _message = new RobotShopTransactionState(sendData);
    }

    public IServiceRequest SetAnswer(IServiceAnswer<TransactionResult> answer)
    {
        this._answer = answer;
        return this;
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringResolver.ResolveString(85248748), new object[0]);
        // The order of the added values is the wire order: transaction id, transaction type as an
        // int, then the build setting.
        message.Add(this._message.GetTransactionId());
        message.Add((int)this._message.GetTransactionType());
        message.Add(GA.SettingsGA.Build);

        return message;
    }

    protected override void ParseData(PlayerIOClient.Message message)
    {
        // Fields are read by position, so the reply must hold an int result, a long and an int
        // currency in that order.
        uint i = 0;
        Mothership.RobotShopTransactionType result = (Mothership.RobotShopTransactionType)message.GetInt(i++);
        // The long is taken as DateTime ticks.
        DateTime lastTransactionDateTime = new DateTime(message.GetLong(i++));
        GameCurrency currency = (GameCurrency)message.GetInt(i++);

        TransactionResult answer = new TransactionResult();
        answer.Result = result;
        answer.LastTransactionDateTime = lastTransactionDateTime;
        answer.PurchaseCurrency = currency;

        // Only stored here; the answer and completion subscribers hear nothing until this callback
        // is invoked.
        this._onSuccessCallback = () =>
        {
            // A null or differently typed answer skips the success call but still completes the
            // task.
            var dataAnswer = this._answer as IServiceAnswer<TransactionResult>;

            isDone = true;
            progress = 1f;

            if (dataAnswer != null)
                if (dataAnswer.succeed != null)
                    dataAnswer.succeed(answer);

            if (this._onCompleteCallback != null)
                this._onCompleteCallback(true);
        };
    }
}
