/*
 * Tells the server which slot the player now uses (a garage slot, or a rental slot), so that
 * the next load of the garage selects it; the answer is the selection as the server keeps it.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class SelectGarageSlotRequest : BaseService, ISelectGarageSlotRequest
{
    GarageSlotSelection _selection;

    public SelectGarageSlotRequest() : base(ServerOperationCode.SET_CURRENT_ROBOT)
    {
    }

    public void Inject(GarageSlotSelection selection)
    {
        _selection = selection;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<GarageSlotSelection> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("SelectGarageSlot", _selection.garageSlot, _selection.rentalSlot, _selection.isRental);
    }

    protected override void ParseData(Message message)
    {
        GarageSlotSelection selection = new GarageSlotSelection(message.GetUInt(0), message.GetUInt(1), message.GetBoolean(2));
        _onSuccessCallback = () =>
        {
            IServiceAnswer<GarageSlotSelection> answer = _answer as IServiceAnswer<GarageSlotSelection>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(selection);
            }
        };
    }
}
