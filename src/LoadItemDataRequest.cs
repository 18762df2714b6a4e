/*
 * Loads one shop item's data blob by item ID, reusing a session-wide cache. Inject sets the ID.
 * Execute answers from SessionState2.ItemDataCache when the ID is present, and otherwise runs the
 * base Execute. ParseData stores the returned bytes in that cache before leaving delivery to
 * _onSuccessCallback.
 */
using System;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

sealed class LoadItemDataRequest : BaseService, IServiceRequest<uint>, IAnswerOnComplete<RobotShopItemData>, IItemDataRequest, IServiceRequest, IAbstractTask, ITask
{
    event Action<bool> onComplete;
    uint itemId;

    public LoadItemDataRequest() : base(ServerOperationCode.ROBOTSHOP_LOADITEMDATA)
    {
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public uint GetItemId()
    {
        return itemId;
    }

    void SetItemId(uint value)
    {
        itemId = value;
    }

    public void Inject(uint value)
    {
        SetItemId(value);
    }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<RobotShopItemData> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create(StringResolver.ResolveString(85248828));
        message.Add(GetItemId());
        return message;
    }

    public override void Execute()
    {
        // A null cache counts as a miss. Example: the first request for item 7 goes to the server
        // and caches its bytes, and a later request for 7 is answered here without sending
        // anything.
        if (SessionState2.ItemDataCache == null || !SessionState2.ItemDataCache.ContainsKey(GetItemId()))
        {
            base.Execute();
        }
        else
        {
            // The cached path delivers the answer and the completion notice synchronously, inside
            // Execute.
            AnswerFromCache(_answer as IServiceAnswer<RobotShopItemData>);
        }
    }

    void AnswerFromCache(IServiceAnswer<RobotShopItemData> answer)
    {
        RobotShopItemData itemData = new RobotShopItemData();
        itemData.data = SessionState2.ItemDataCache[GetItemId()];
        // isDone and progress are set before the callbacks run, so listeners already see the
        // request as finished.
        isDone = true;
        progress = 1f;
        if (answer != null && answer.succeed != null)
        {
            answer.succeed(itemData);
        }
        if (onComplete != null)
        {
            onComplete(true);
        }
    }

    protected override void ParseData(Message message)
    {
        RobotShopItemData itemData = new RobotShopItemData();
        byte[] data = message.GetByteArray(0);
        itemData.data = data;
        if (SessionState2.ItemDataCache == null)
        {
            // The cache is created on the first parsed reply, and only the first reply for an ID
            // is stored; the cache and the answer share the same byte array.
            SessionState2.ItemDataCache = new System.Collections.Generic.Dictionary<uint, byte[]>();
        }
        if (!SessionState2.ItemDataCache.ContainsKey(GetItemId()))
        {
            SessionState2.ItemDataCache.Add(GetItemId(), data);
        }
        _onSuccessCallback = () =>
        {
            IServiceAnswer<RobotShopItemData> answer = _answer as IServiceAnswer<RobotShopItemData>;
            isDone = true;
            progress = 1f;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(itemData);
            }
            if (onComplete != null)
            {
                onComplete(true);
            }
        };
    }
}
