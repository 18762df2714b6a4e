/*
 * Renames the robot of a garage slot: the answer is the name the server keeps.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class NameChangeService : BaseService, NameChangeRequest
{
    NameChangeData _change;

    public NameChangeService() : base(ServerOperationCode.SET_ROBOT_NAME)
    {
    }

    public void Inject(NameChangeData change)
    {
        _change = change;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<string> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("SetRobotName", _change.slot, _change.name);
    }

    protected override void ParseData(Message message)
    {
        string name = message.GetString(0);
        _onSuccessCallback = () =>
        {
            IServiceAnswer<string> answer = _answer as IServiceAnswer<string>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(name);
            }
        };
    }
}
