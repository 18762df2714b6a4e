/*
 * Buys a new garage slot: the server takes the slot's price from the wallet and answers with the
 * new, empty slot.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class BuyGarageSlotRequest : BaseService, IServiceRequest, IAnswerOnComplete<GarageSlotDependency>
{
    public BuyGarageSlotRequest() : base(ServerOperationCode.BUY_GARAGE_SLOT)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<GarageSlotDependency> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("BuyGarageSlot");
    }

    protected override void ParseData(Message message)
    {
        GarageSlotDependency slot = new GarageSlotDependency();
        slot.name = message.GetString(1);
        _onSuccessCallback = () =>
        {
            IServiceAnswer<GarageSlotDependency> answer = _answer as IServiceAnswer<GarageSlotDependency>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(slot);
            }
        };
    }
}
