/*
 * Loads the price of a new garage slot.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class GarageSlotPriceRequest : BaseService, IGarageSlotPriceRequest
{
    public GarageSlotPriceRequest() : base(ServerOperationCode.LOAD_GARAGE_SLOT_COST)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<uint> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("GetGarageSlotPrice");
    }

    protected override void ParseData(Message message)
    {
        uint price = message.GetUInt(0);
        _onSuccessCallback = () =>
        {
            IServiceAnswer<uint> answer = _answer as IServiceAnswer<uint>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(price);
            }
        };
    }
}
