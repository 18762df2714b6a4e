/*
 * Loads the ids of the cubes and items the player has unlocked: the reply is the count, then the
 * ids. The list is kept for the session, so later requests answer from it until ClearCache.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadUnlockedItemsService : BaseService, LoadItemsRequest
{
    private static List<uint> _cachedItems;

    private Action<bool> _onComplete;

    public LoadUnlockedItemsService() : base(ServerOperationCode.LOAD_UNLOCKED_CUBES)
    {
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<List<uint>> answer)
    {
        _answer = answer;
        return this;
    }

    public void ClearCache()
    {
        _cachedItems = null;
    }

    public override void Execute()
    {
        if (_cachedItems == null)
        {
            base.Execute();
        }
        else
        {
            Answer();
            Complete();
        }
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadUnlockedItems");
    }

    protected override void ParseData(Message message)
    {
        List<uint> items = new List<uint>();
        uint index = 0u;
        int count = message.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            items.Add(message.GetUInt(index++));
        }
        _cachedItems = items;
        _onSuccessCallback = Answer;
        Complete();
    }

    private void Answer()
    {
        IServiceAnswer<List<uint>> answer = _answer as IServiceAnswer<List<uint>>;
        if (answer != null && answer.succeed != null)
        {
            answer.succeed(new List<uint>(_cachedItems));
        }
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
