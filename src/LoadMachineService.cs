/*
 * Supplies a machine model for a game type and difficulty flag, serving it from the SessionState2
 * caches when present and asking the server otherwise. Inject sets the key, Execute chooses the
 * path, ParseData stores the server reply in the cache, and InjectAnswer builds a MachineSpec2
 * from that cache. Both paths end in PopulateOnCompleteCallback, which marks the task done and
 * notifies the OnComplete callbacks. _isEasy selects eed over eee for every read and write.
 */
using System;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

#pragma warning disable

#pragma warning restore
internal sealed class LoadMachineService : BaseService, IAnswerOnComplete<MachineSpec2>, IMachineLoader, IServiceRequest<TimedFlag>, IServiceRequest, IAbstractTask, ITask
{
    /// <summary>
    /// Key into eed or eee and the first value sent to the server; it comes from
    /// TimedFlag.Timestamp.
    /// </summary>
    uint _gameType;
    /// <summary>
    /// Selects eed when true and eee when false; it comes from TimedFlag.isActive.
    /// </summary>
    bool _isEasy;

    bool _isDone;
    Action<bool> _onComplete;
    float _progress;

    public bool isDone
    {
        get { return _isDone; }
        private set { _isDone = value; }
    }

    public float progress
    {
        get { return _progress; }
        private set { _progress = value; }
    }

    /// <summary>
    /// Stores the answer in the base's _answer field, which both the cached path and the server
    /// path read back as IServiceAnswer&lt;MachineSpec2&gt;.
    /// </summary>
    public IServiceRequest SetAnswer(IServiceAnswer<MachineSpec2> answer)
    {
        _answer = answer;
        return this;
    }

    /// <summary>
    /// Must run before Execute, because both the cache check and the server message use these
    /// values.
    /// </summary>
    public void Inject(TimedFlag data)
    {
        _gameType = data.Timestamp;
        _isEasy = data.isActive;
    }

    public LoadMachineService()
        : base(ServerOperationCode.LOAD_MACHINE)
    {
    }

    public override void Execute()
    {
        // A missing entry, or one whose machineModel is null, counts as not cached, so the server
        // is asked.
        if ((_isEasy && (SessionState2.eed.ContainsKey(_gameType) == false || SessionState2.eed[_gameType].machineModel == null))
            || (!_isEasy && (SessionState2.eee.ContainsKey(_gameType) == false || SessionState2.eee[_gameType].machineModel == null)))
        {
            base.Execute();
        }
        else
        {
            // On a cache hit the answer callback runs synchronously, before the OnComplete
            // callbacks are told.
            InjectAnswer(_answer as IServiceAnswer<MachineSpec2>);

            PopulateOnCompleteCallback();
        }
    }

    protected override Message SetupMessage()
    {
        // The fields are added in this order: _gameType, then _isEasy.
        Message message = Message.Create("GetMachineModel");
        message.Add(_gameType);
        message.Add(_isEasy);
        return message;
    }

    /// <summary>
    /// Does nothing when there is no answer or no succeed callback. Each answer gets a new
    /// MachineModel built from the cached one rather than the cached instance. The other fields are
    /// mapped under these names: Durability from robotTier, Speed from cubesNumber, Armor from
    /// robotArmourTier.
    /// </summary>
    void InjectAnswer(IServiceAnswer<MachineSpec2> answer)
    {
        if (answer != null && answer.succeed != null)
        {
            MachineSpec2 loadMachineModelAnswer = new MachineSpec2();
            loadMachineModelAnswer.Id = _gameType;

            if (_isEasy)
            {
                loadMachineModelAnswer.Model = new MachineModel(SessionState2.eed[_gameType].machineModel);
                loadMachineModelAnswer.Durability = SessionState2.eed[_gameType].robotTier;
                loadMachineModelAnswer.Speed = SessionState2.eed[_gameType].cubesNumber;
                loadMachineModelAnswer.Armor = SessionState2.eed[_gameType].robotArmourTier;
                loadMachineModelAnswer.Category = SessionState2.eed[_gameType].weaponCategory;
                loadMachineModelAnswer.Class = SessionState2.eed[_gameType].roboclass;
            }
            else
            {
                loadMachineModelAnswer.Model = new MachineModel(SessionState2.eee[_gameType].machineModel);
                loadMachineModelAnswer.Durability = SessionState2.eee[_gameType].robotTier;
                loadMachineModelAnswer.Speed = SessionState2.eee[_gameType].cubesNumber;
                loadMachineModelAnswer.Armor = SessionState2.eee[_gameType].robotArmourTier;
                loadMachineModelAnswer.Category = SessionState2.eee[_gameType].weaponCategory;
                loadMachineModelAnswer.Class = SessionState2.eee[_gameType].roboclass;
            }

            answer.succeed.Invoke(loadMachineModelAnswer);
        }
    }

    protected override void ParseData(Message message)
    {
        // The reply's own game type at index 0 is the cache key. Index 1 is not read, and the
        // model bytes start at index 2.
        uint gameType = message.GetUInt(0);
        MachineModel machineModel;
        uint machineTier;
        uint cubeCount;
        uint machineArmourTier;
        WeaponCategory weaponCategory;
        RobotClass roboclass;

        machineModel = new MachineModel(message.GetByteArray(2));
        machineTier = message.GetUInt(3);
        cubeCount = message.GetUInt(4);
        machineArmourTier = message.GetUInt(5);
        weaponCategory = (WeaponCategory)message.GetUInt(6);
        roboclass = (RobotClass)message.GetInt(7);

        if (_isEasy)
        {
            // Creates the slot on first load so the field writes below have a target.
            if (!SessionState2.eed.ContainsKey(gameType))
            {
                SessionState2.eed.Add(gameType, new GarageSlotData());
            }

            SessionState2.eed[gameType].machineModel = machineModel;
            SessionState2.eed[gameType].robotTier = machineTier;
            SessionState2.eed[gameType].cubesNumber = cubeCount;
            SessionState2.eed[gameType].robotArmourTier = machineArmourTier;
            SessionState2.eed[gameType].weaponCategory = weaponCategory;
            SessionState2.eed[gameType].roboclass = roboclass;
        }
        else
        {
            if (!SessionState2.eee.ContainsKey(gameType))
            {
                SessionState2.eee.Add(gameType, new GarageSlotData());
            }

            SessionState2.eee[gameType].machineModel = machineModel;
            SessionState2.eee[gameType].robotTier = machineTier;
            SessionState2.eee[gameType].cubesNumber = cubeCount;
            SessionState2.eee[gameType].robotArmourTier = machineArmourTier;
            SessionState2.eee[gameType].weaponCategory = weaponCategory;
            SessionState2.eee[gameType].roboclass = roboclass;
        }

        // Stores a callback that builds the answer from the cache just written; this method does
        // not invoke it itself.
        _onSuccessCallback = () =>
        {
            IServiceAnswer<MachineSpec2> answer = _answer as IServiceAnswer<MachineSpec2>;
            InjectAnswer(answer);
        };

        PopulateOnCompleteCallback();
    }

    void PopulateOnCompleteCallback()
    {
        // Reports success to every callback added through OnComplete so far; callbacks added later
        // are not called.
        isDone = true;
        progress = 1;

        if (_onComplete != null) _onComplete.Invoke(true);
    }

    public IAbstractTask OnComplete(Action<bool> callback)
    {
        // Callbacks are combined, so several can wait on one request, and each is invoked with
        // true.
        _onComplete += callback;
        return this;
    }
}
