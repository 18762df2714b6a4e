/*
 * Loads the robot of a garage slot as the server last saved it (the slot is the flag's
 * timestamp): the answer is the slot and its model.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class SavedMachineRequest : BaseService, ISavedMachineRequest
{
    uint _slot;

    public SavedMachineRequest() : base(ServerOperationCode.LOAD_MACHINE)
    {
    }

    public void Inject(TimedFlag slot)
    {
        _slot = slot.Timestamp;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<LoadedMachine> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create(StringResolver.ResolveString(85248850));
        message.Add(_slot);
        return message;
    }

    protected override void ParseData(Message message)
    {
        LoadedMachine result = new LoadedMachine();
        result.robotId = message.GetUInt(0);
        result.model = new MachineModel(message.GetByteArray(1));
        _onSuccessCallback = () =>
        {
            IServiceAnswer<LoadedMachine> answer = _answer as IServiceAnswer<LoadedMachine>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(result);
            }
        };
    }
}
