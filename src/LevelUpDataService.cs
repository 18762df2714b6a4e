/*
 * Loads the player level table and caches it in SessionState2.LevelTable. Execute answers from
 * that cache when it is set, and otherwise runs the base request, whose reply ParseData reads into
 * a new table. On the cached path, the answer's succeed callback runs at once. On the parsed path,
 * it is stored in _onSuccessCallback. Both paths then call OnSucceedTask, which marks the task
 * done and fires the onComplete chain. On the cached path this all happens inside Execute, so
 * SetAnswer and OnComplete must be called before Execute.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LevelUpDataService : BaseService, IAnswerOnComplete<List<LevelUpData>>, LevelUpRequest, IServiceRequest, IAbstractTask, ITask
{
    public LevelUpDataService() : base(ServerOperationCode.LOAD_PLAYERLEVELDATA)
    {
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        return PlayerIOClient.Message.Create(StringResolver.ResolveString(85248431), new object[0]);
    }

    protected override void ParseData(PlayerIOClient.Message message)
    {
        uint num = 0;
        // The reply starts with an int count at index 0, followed by two uints per entry, so a
        // count of 3 reads indices 1 through 6.
        int @int = message.GetInt(num++);
        List<LevelUpData> levelTable = new List<LevelUpData>();
        for (int i = 0; i < @int; i++)
        {
            LevelUpData levelUpData = new LevelUpData();
            levelUpData.minimumPointsForCurrentLevel = message.GetUInt(num++);
            levelUpData.cpuPower = message.GetUInt(num++);
            levelTable.Add(levelUpData);
        }
        
        // Cached before any callback runs, so a later Execute answers without going back to the
        // base request.
        SessionState2.LevelTable = levelTable;
        
        _onSuccessCallback = () =>
        {
            var answer = _answer as IServiceAnswer<List<LevelUpData>>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(levelTable);
            }
        };
        OnSucceedTask();
    }

    void OnSucceedTask()
    {
        isDone = true;
        progress = 1f;
        if (onComplete != null)
        {
            onComplete(true);
        }
    }
    public bool isDone
    {
        get
        {
            return this.m_IsDone;
        }
        private set
        {
            this.m_IsDone = value;
        }
    }

    public float progress
    {
        get
        {
            return this.m_Progress;
        }
        private set
        {
            this.m_Progress = value;
        }
    }

    public IAbstractTask OnComplete(Action<bool> value)
    {
        // Delegate.Combine appends to the chain, so every registered callback fires. Returning
        // this lets calls be chained.
        this.onComplete = (Action<bool>)Delegate.Combine(this.onComplete, value);
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<List<LevelUpData>> value)
    {
        this._answer = value;
        return this;
    }

    public override void Execute()
    {
        if (SessionState2.LevelTable != null)
        {
            IServiceAnswer<List<LevelUpData>> answer = _answer as IServiceAnswer<List<LevelUpData>>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(SessionState2.LevelTable);
            }
            OnSucceedTask();
        }
        else
        {
            base.Execute();
        }
    }

    private bool m_IsDone;

    private Action<bool> onComplete;

    private float m_Progress;
}
