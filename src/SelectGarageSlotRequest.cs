/*
 * Tells the server which slot the player now uses (a garage slot, or a rental slot), so that
 * the next load of the garage selects it; the answer is the selection as the server keeps it.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class SelectGarageSlotRequest : BaseService, ISelectGarageSlotRequest
{
    axx _selection;

    public SelectGarageSlotRequest() : base(ServerOperationCode.SET_CURRENT_ROBOT)
    {
    }

    public void Inject(axx selection)
    {
        _selection = selection;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<axx> answer)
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
        axx selection = new axx(message.GetUInt(0), message.GetUInt(1), message.GetBoolean(2));
        _onSuccessCallback = () =>
        {
            IServiceAnswer<axx> answer = _answer as IServiceAnswer<axx>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(selection);
            }
        };
    }
}
