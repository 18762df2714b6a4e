/*
 * Requests the player's shop earnings claim from the server and hands the parsed figures to the
 * caller. SetupMessage sends a message with no parameters, and ParseData reads four unsigned
 * integers from the reply. Delivery to the answer and to OnComplete listeners is stored in
 * _onSuccessCallback instead of running during parsing.
 */
using System;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

sealed class ClaimShopEarningsRequest : BaseService, IAnswerOnComplete<ClaimShopEarningsAnswer>, ClaimEarningsRequest, IServiceRequest, IAbstractTask, ITask
{
    event Action<bool> onComplete;

    public ClaimShopEarningsRequest() : base(ServerOperationCode.NEWROBOTSHOP_CLAIMSHOPEARNINGS)
    {
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ClaimShopEarningsAnswer> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create(StringResolver.ResolveString(85249218));
        return message;
    }

    protected override void ParseData(Message message)
    {
        ClaimShopEarningsAnswer earnings = new ClaimShopEarningsAnswer();
        // Reply fields are read in fixed order, so tqu, tqv, tqw and tqx come from positions 0, 1,
        // 2 and 3.
        uint index = 0;
        earnings.tqu = message.GetUInt(index++);
        earnings.tqv = message.GetUInt(index++);
        earnings.tqw = message.GetUInt(index++);
        earnings.tqx = message.GetUInt(index++);
        _onSuccessCallback = () =>
        {
            IServiceAnswer<ClaimShopEarningsAnswer> answer = _answer as IServiceAnswer<ClaimShopEarningsAnswer>;
            // isDone and progress have private setters and change only here, so a request whose
            // reply is never parsed stays not done with progress 0.
            isDone = true;
            progress = 1f;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(earnings);
            }
            if (onComplete != null)
            {
                onComplete(true);
            }
        };
    }
}
