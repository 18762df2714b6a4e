/*
 * Loads the cost of a new garage slot: the reply is the cost.
 */
using System;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadGarageSlotCostService : BaseService, ShopRequest
{
    private Action<bool> _onComplete;

    public LoadGarageSlotCostService() : base(ServerOperationCode.LOAD_GARAGE_SLOT_COST)
    {
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ValueHolder> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadGarageSlotCost");
    }

    protected override void ParseData(Message message)
    {
        ValueHolder data = new ValueHolder(message.GetFloat(0u));
        _onSuccessCallback = () =>
        {
            IServiceAnswer<ValueHolder> answer = _answer as IServiceAnswer<ValueHolder>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(data);
            }
        };
        Complete();
    }

    private void Complete()
    {
        isDone = true;
        progress = 1f;
        if (_onComplete != null)
        {
            _onComplete(true);
        }
    }
}
