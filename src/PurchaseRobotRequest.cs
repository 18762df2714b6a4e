/*
 * Buys a robot of the curated robot shop by its id. The server answers with the robot's model, the
 * cubes it is made of (id and count pairs) and its tier.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class PurchaseRobotRequest : BaseService, IServiceRequest<uint>, IAnswerOnComplete<PurchaseRobotResponse>, IServiceRequest
{
    uint _robotId;

    public PurchaseRobotRequest() : base(ServerOperationCode.ROBOTSHOP_PURCHASE)
    {
    }

    public void Inject(uint robotId)
    {
        _robotId = robotId;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<PurchaseRobotResponse> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create("PurchaseRobot");
        message.Add(_robotId);
        return message;
    }

    protected override void ParseData(Message message)
    {
        uint index = 0;
        PurchaseRobotResponse response = new PurchaseRobotResponse();
        response.machineData = message.GetByteArray(index++);
        response.tier = message.GetUInt(index++);
        response.cubeCounts = new Dictionary<uint, uint>();
        int count = message.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            uint cubeId = message.GetUInt(index++);
            response.cubeCounts[cubeId] = message.GetUInt(index++);
        }
        _onSuccessCallback = () =>
        {
            IServiceAnswer<PurchaseRobotResponse> answer = _answer as IServiceAnswer<PurchaseRobotResponse>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(response);
            }
        };
    }
}
