/*
 * Saves the robot being built: the request (sf) carries the model, which the server keeps for the
 * selected garage slot; the answer (ny) holds the server's result (gc) and the slot it saved to.
 * On success the client's copy of that slot's model is replaced, so that a later load finds the
 * saved robot.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;

internal interface sf : IServiceRequest<MachineModelHolder>, IAnswerOnComplete<ny>, IServiceRequest
{
}

internal sealed class ny
{
    public int hif;
    public uint hig;
}

internal enum gc
{
    Success,
    NotEnoughCubes,
    NotEnoughCpu,
    TooManyWeaponTypes,
    InvalidCubePosition,
    MultiplePilotSeats,
}

internal sealed class SaveMachineRequest : BaseService, sf, ITask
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

    public IServiceRequest SetAnswer(IServiceAnswer<ny> answer)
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
        ny result = new ny();
        result.hif = message.GetInt(0);
        result.hig = message.GetUInt(1);
        if (result.hif == (int)gc.Success && SessionState2.GarageSlots.ContainsKey(result.hig))
        {
            SessionState2.GarageSlots[result.hig].machineModel = new MachineModel(_model);
        }
        _onSuccessCallback = () =>
        {
            _isDone = true;
            _onComplete(true);
            IServiceAnswer<ny> answer = _answer as IServiceAnswer<ny>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(result);
            }
        };
    }
}
