/*
 * Saves the robot being built: the request (ISaveMachineRequest) carries the model, which the server keeps for the
 * selected garage slot; the answer (SaveMachineAnswer) holds the server's result (SaveMachineResult) and the slot it saved to.
 * On success the client's copy of that slot's model is replaced, so that a later load finds the
 * saved robot.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;

internal interface ISaveMachineRequest : IServiceRequest<MachineModelHolder>, IAnswerOnComplete<SaveMachineAnswer>, IServiceRequest
{
}

internal sealed class SaveMachineAnswer
{
    public int resultCode;
    public uint garageSlot;
}

internal enum SaveMachineResult
{
    Success,
    NotEnoughCubes,
    NotEnoughCpu,
    TooManyWeaponTypes,
    InvalidCubePosition,
    MultiplePilotSeats,
}

internal sealed class SaveMachineRequest : BaseService, ISaveMachineRequest, ITask
{
    MachineModel _model;
    bool _isDone;
    Action<bool> _onComplete = delegate { };

    public SaveMachineRequest() : base(ServerOperationCode.SAVE_MACHINE)
    {
    }

    public bool isDone
    {
        get { return _isDone; }
    }

    public void Inject(MachineModelHolder holder)
    {
        _model = holder.Model;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<SaveMachineAnswer> answer)
    {
        _answer = answer;
        return this;
    }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create("SaveMachine");
        message.Add(_model.GetCompresesdRobotData());
        return message;
    }

    protected override void ParseData(Message message)
    {
        SaveMachineAnswer result = new SaveMachineAnswer();
        result.resultCode = message.GetInt(0);
        result.garageSlot = message.GetUInt(1);
        if (result.resultCode == (int)SaveMachineResult.Success && SessionState2.GarageSlots.ContainsKey(result.garageSlot))
        {
            SessionState2.GarageSlots[result.garageSlot].machineModel = new MachineModel(_model);
        }
        _onSuccessCallback = () =>
        {
            _isDone = true;
            _onComplete(true);
            IServiceAnswer<SaveMachineAnswer> answer = _answer as IServiceAnswer<SaveMachineAnswer>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(result);
            }
        };
    }
}
