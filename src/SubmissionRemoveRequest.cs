/*
 * Takes one of the player's own robots out of the community robot shop, by its id; the server
 * answers with that id.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class SubmissionRemoveRequest : BaseService, IServiceRequest<uint>, IAnswerOnComplete<uint>, IServiceRequest
{
    uint _robotId;

    public SubmissionRemoveRequest() : base(ServerOperationCode.GENERIC_FAIL)
    {
    }

    public void Inject(uint robotId)
    {
        _robotId = robotId;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<uint> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create("RemoveShopSubmission");
        message.Add(_robotId);
        return message;
    }

    protected override void ParseData(Message message)
    {
        uint robotId = message.GetUInt(0u);
        _onSuccessCallback = () =>
        {
            IServiceAnswer<uint> answer = _answer as IServiceAnswer<uint>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(robotId);
            }
        };
    }
}
