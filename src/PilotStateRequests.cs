/*
 * What the offline modes start from: the robot as the server keeps it, fetched just after it was
 * saved. FetchPilotStateFileCommand fetches the player's own robot, FetchPilotStateFunctionCommand
 * the robot of the garage slot its flag names (the flag's timestamp); both answer with the robot's
 * model (ExternalPilotStateRevision). ResourceRequest hands the offline robots, by name, to the
 * offline match.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class ExternalPilotStateRevision
{
    public MachineModel revisionData;
}

internal interface FetchPilotStateFileCommand : IAnswerOnComplete<ExternalPilotStateRevision>, IServiceRequest, ITask
{
}

internal interface FetchPilotStateFunctionCommand : IServiceRequest<TimedFlag>, IAnswerOnComplete<ExternalPilotStateRevision>, ITask
{
}

internal interface ResourceRequest : IServiceRequest<Dictionary<string, RobotSaveData>>
{
}

internal abstract class PilotStateRequest : BaseService, ITask
{
    bool _isDone;
    Action<bool> _onComplete = delegate { };

    protected PilotStateRequest() : base(ServerOperationCode.LOAD_MACHINE)
    {
    }

    public bool isDone
    {
        get { return _isDone; }
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ExternalPilotStateRevision> answer)
    {
        _answer = answer;
        return this as IServiceRequest;
    }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    protected void Answer(byte[] model)
    {
        ExternalPilotStateRevision revision = new ExternalPilotStateRevision();
        revision.revisionData = new MachineModel(model);
        _onSuccessCallback = () =>
        {
            _isDone = true;
            _onComplete(true);
            IServiceAnswer<ExternalPilotStateRevision> answer = _answer as IServiceAnswer<ExternalPilotStateRevision>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(revision);
            }
        };
    }
}

internal sealed class PilotStateFileRequest : PilotStateRequest, FetchPilotStateFileCommand
{
    protected override Message SetupMessage()
    {
        return Message.Create(StringResolver.ResolveString(85249744), new object[0]);
    }

    protected override void ParseData(Message message)
    {
        Answer(message.GetByteArray(2));
    }
}

internal sealed class PilotStateFunctionRequest : PilotStateRequest, FetchPilotStateFunctionCommand
{
    uint _slot;

    public void Inject(TimedFlag flag)
    {
        _slot = flag.Timestamp;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create(StringResolver.ResolveString(85248850), new object[0]);
        message.Add(_slot);
        return message;
    }

    protected override void ParseData(Message message)
    {
        Answer(message.GetByteArray(1));
    }
}
