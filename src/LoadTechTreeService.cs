/*
 * Loads the tech tree: for each item the cube type it unlocks, its cell on the hex grid, its tier,
 * the player level it needs, the level-up it comes with, what it unlocks and the items it is
 * linked from. The reply is the count, then for each item those values, the count of its links
 * and the cube types of the linked items. Each link is one of the item's prerequisites, and
 * the item linked from counts it as one of the items it locks.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal interface CubeMaterialRequest : IAnswerOnComplete<Dictionary<CubeTypeID, TechTreeItem>>, IServiceRequest, ITask
{
    new void Execute();
}

internal sealed class LoadTechTreeService : BaseService, CubeMaterialRequest
{
    private Action<bool> _onComplete;

    public LoadTechTreeService() : base(ServerOperationCode.LOAD_TECHTREE)
    {
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<CubeTypeID, TechTreeItem>> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadTechTree");
    }

    protected override void ParseData(Message message)
    {
        Dictionary<CubeTypeID, TechTreeItem> items = new Dictionary<CubeTypeID, TechTreeItem>();
        Dictionary<TechTreeItem, List<CubeTypeID>> links = new Dictionary<TechTreeItem, List<CubeTypeID>>();
        uint index = 0u;
        int count = message.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            TechTreeItem item = new TechTreeItem();
            item.cubeType = message.GetUInt(index++);
            item.hexCoordinate = new Int3(message.GetInt(index++), message.GetInt(index++), message.GetInt(index++));
            item.tier = message.GetUInt(index++);
            item.playerLevel = message.GetUInt(index++);
            item.levelUpLevel = message.GetUInt(index++);
            item.unlocks = message.GetUInt(index++);
            int linkCount = message.GetInt(index++);
            List<CubeTypeID> linked = new List<CubeTypeID>();
            for (int j = 0; j < linkCount; j++)
            {
                linked.Add(message.GetUInt(index++));
            }
            items.Add(item.cubeType, item);
            links.Add(item, linked);
        }
        foreach (KeyValuePair<TechTreeItem, List<CubeTypeID>> item in links)
        {
            foreach (CubeTypeID linked in item.Value)
            {
                item.Key.linkedItems.Add(items[linked]);
                items[linked].locksCount++;
            }
        }
        _onSuccessCallback = () =>
        {
            IServiceAnswer<Dictionary<CubeTypeID, TechTreeItem>> answer = _answer as IServiceAnswer<Dictionary<CubeTypeID, TechTreeItem>>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(items);
            }
        };
        Complete();
    }

    private void Complete()
    {
        isDone = true;
        progress = 1f;
        if (_onComplete != null)
        {
            _onComplete(true);
        }
    }
}
