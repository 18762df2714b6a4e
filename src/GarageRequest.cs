/*
 * Loads the player's garage: the selected garage slot, the selected rental slot and whether the
 * rental is the one selected, then each owned slot with its robot's name, ranking and class,
 * whether it can earn the slot reward and the cubes sunk into it (by type, and in all).
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal sealed class GarageRequest : BaseService, IGarageRequest
{
    public GarageRequest() : base(ServerOperationCode.LOAD_GARAGE_DATA)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<GarageDataResponse> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadGarageData");
    }

    protected override void ParseData(Message message)
    {
        GarageDataResponse data = new GarageDataResponse();
        data.Cost = message.GetUInt(0);
        data.Level = message.GetUInt(1);
        data.IsLocked = message.GetBoolean(2);
        data.Slots = new List<GarageSlotDependency>();

        uint index = 4;
        int slotCount = message.GetInt(3);
        for (int i = 0; i < slotCount; i++)
        {
            GarageSlotDependency slot = new GarageSlotDependency();
            slot.name = message.GetString(index++);
            slot.robotRanking = message.GetFloat(index++);
            slot.roboClass = (RobotClass)message.GetInt(index++);
            slot.canBeRewarded = message.GetBoolean(index++);
            int cubeTypes = message.GetInt(index++);
            for (int j = 0; j < cubeTypes; j++)
            {
                uint cubeType = message.GetUInt(index++);
                slot.sunkCubes[cubeType] = message.GetUInt(index++);
                slot.numberCubes += slot.sunkCubes[cubeType];
            }
            data.Slots.Add(slot);
        }

        _onSuccessCallback = () =>
        {
            IServiceAnswer<GarageDataResponse> answer = _answer as IServiceAnswer<GarageDataResponse>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(data);
            }
        };
    }
}
