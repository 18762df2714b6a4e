/*
 * Requests shop earnings data from the server and returns it through the registered service answer
 * and completion callbacks. SetupMessage builds a message with no arguments. ParseData reads four
 * unsigned integers into a ClaimShopEarningsAnswer. It then stores a success callback that marks
 * the task done and delivers the result. Done and progress only change when that callback runs.
 */
using System;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class GetEarningDataForShop : BaseService, IAnswerOnComplete<ClaimShopEarningsAnswer>, EarningsInfoRequest
{
    public GetEarningDataForShop() : base(ServerOperationCode.NEWROBOTSHOP_LOADSHOPEARNINGS)
    {
    }

    public bool isDone
    {
        get { return done; }
    }

    private void SetDone(bool value)
    {
        done = value;
    }

    public float progress
    {
        get { return progressValue; }
    }

    private void SetProgress(float value)
    {
        progressValue = value;
    }

    public IAbstractTask OnComplete(Action<bool> callback)
    {
        // Callbacks are combined, so every registered callback runs on completion, in registration
        // order.
        onComplete = (Action<bool>) Delegate.Combine(onComplete, callback);
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ClaimShopEarningsAnswer> answer)
    {
        // Setting an answer again replaces the previous one.
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        var message = Message.Create(StringResolver.ResolveString(85248956), new object[0]);
        return message;
    }

    protected override void ParseData(Message message)
    {
        // The four values are read in a fixed order at indices 0 to 3, matching the order of
        // fields in the reply.
        var num = 0u;
        var earningData = new ClaimShopEarningsAnswer();
        earningData.tqu = message.GetUInt(num++);
        earningData.tqv = message.GetUInt(num++);
        earningData.tqw = message.GetUInt(num++);
        earningData.tqx = message.GetUInt(num++);
        // Parsing only prepares this delegate; nothing in this class invokes it.
        _onSuccessCallback = delegate()
        {
            // The cast yields null when the answer is of another type, and then only onComplete
            // fires.
            var serviceAnswer = _answer as IServiceAnswer<ClaimShopEarningsAnswer>;
            SetDone(true);
            SetProgress(1f);
            if (serviceAnswer != null && serviceAnswer.succeed != null)
            {
                serviceAnswer.succeed(earningData);
            }

            if (onComplete != null)
            {
                onComplete(true);
            }
        };
    }

    private bool done;
    private float progressValue;
    private Action<bool> onComplete;
}
