/*
 * Loads per-level overclocker data from the server, caches it in SessionState2 and hands callers a
 * copy, acting as both a service request and a task with isDone and progress. Execute answers from
 * the cache when it is already filled, and only otherwise sends the request through the base
 * class. ParseData reads the reply into a dictionary, stores it in the session state and sets a
 * success callback that answers and marks the task done. Each answer gets a new dictionary from
 * createDictionaryCopy, with every entry built through the OverclockerLevelData copy constructor.
 */
using System;
using PlayerIOClient;
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;
using Services;
using Services.Web.PlayerIO;

sealed class LoadOverclockerLevelsTask : BaseService, IAnswerOnComplete<Dictionary<uint, OverclockerLevelData>>, OverclockerRequest, IServiceRequest, IAbstractTask, ITask
{
    /// <summary>
    /// Collects every handler passed to OnComplete, since they are added with +=. setDone calls
    /// them all with true.
    /// </summary>
    Action<bool> _onCompleteCallback;
    bool _isDone;
    float _progress;

    public LoadOverclockerLevelsTask()
        : base(ServerOperationCode.LOAD_OVERCLOCKER_LEVEL_DATA)
    { }

    public bool isDone
    {
        get
        {
            return _isDone;
        }
    }

    void setIsDone(bool val)
    {
        _isDone = val;
    }
    
    public float progress
    {
        get
        {
            return _progress;
        }
    }

    void setProgress(float val)
    {
        _progress = val;
    }
    
    public IAbstractTask OnComplete(Action<bool> onComplete)
    {
        _onCompleteCallback += onComplete;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<uint, OverclockerLevelData>> answer)
    {
        _answer = answer;
        return this;
    }

    public override void Execute()
    {
        // Cache hit: the answer and completion run synchronously here, no message is sent, and
        // base.Execute is skipped.
        if (SessionState2.overclockerLevelDataCollection != null)
        {
            IServiceAnswer<Dictionary<uint, OverclockerLevelData>> answer = _answer as IServiceAnswer<Dictionary<uint, OverclockerLevelData>>;
            if (answer != null && answer.succeed != null)
                answer.succeed(createDictionaryCopy());
            
            setDone();

            return;
        }

        base.Execute();
    }

    protected override Message SetupMessage()
    {
        return PlayerIOClient.Message.Create(StringResolver.ResolveString(85238523));
    }

    /// <summary>
    /// The reply is read by position: an int count, then for each entry a uint key, a uint level
    /// and 29 floats, so idx advances by 31 per entry. For example, a count of 2 reads position 0,
    /// then 1 to 31, then 32 to 62.
    /// </summary>
    protected override void ParseData(PlayerIOClient.Message msg)
    {
        uint idx = 0;
        var upgradeLevelsData = new Dictionary<uint, OverclockerLevelData>();
        int size = msg.GetInt(idx++);
        for (int i = 0; i < size; ++i)
        {
            uint key = msg.GetUInt(idx++);
            uint level = msg.GetUInt(idx++);
            float health = msg.GetFloat(idx++);
            float healthArmor = msg.GetFloat(idx++);
            float healthImmobile = msg.GetFloat(idx++);
            float healthRegen = msg.GetFloat(idx++);
            float healthCooldown = msg.GetFloat(idx++);
            float healthCooldownRegen = msg.GetFloat(idx++);
            float healthMistRegen = msg.GetFloat(idx++);
            float healthMistCooldownRegen = msg.GetFloat(idx++);
            float healthMistCooldown = msg.GetFloat(idx++);
            float healthMistRadius = msg.GetFloat(idx++);
            float healthMistDamage = msg.GetFloat(idx++);
            float damageRedirection = msg.GetFloat(idx++);
            float DefenseDamageMultiplier = msg.GetFloat(idx++);
            float jetpackMaxFuel =  msg.GetFloat(idx++);
            float jetpackRefuelRate = msg.GetFloat(idx++);
            float jetpackRefuelRateFly = msg.GetFloat(idx++);
            float jetpackBoostCost = msg.GetFloat(idx++);
            float jetpackBoostPower = msg.GetFloat(idx++);
            float aimSensitivityCrouching = msg.GetFloat(idx++);
            float aimSensitivityAiming = msg.GetFloat(idx++);
            float recoil = msg.GetFloat(idx++);
            float recoilPlusAim = msg.GetFloat(idx++);
            float weaponSpread = msg.GetFloat(idx++);
            float weaponSpreadPlusAim = msg.GetFloat(idx++);
            float weaponSwitch = msg.GetFloat(idx++);
            float healthWorking = msg.GetFloat(idx++);
            float healthAttacking = msg.GetFloat(idx++);
            float fovAim = msg.GetFloat(idx++);
            float extraStat = msg.GetFloat(idx++);

            var data = new OverclockerLevelData(level,
                health, healthArmor, healthImmobile, healthRegen, healthCooldown, healthCooldownRegen, healthMistRegen, healthMistCooldownRegen, healthMistCooldown, healthMistRadius, healthMistDamage, damageRedirection, DefenseDamageMultiplier,
                jetpackMaxFuel, jetpackRefuelRate, jetpackRefuelRateFly, jetpackBoostCost, jetpackBoostPower,
                aimSensitivityCrouching, aimSensitivityAiming, recoil, recoilPlusAim, weaponSpread, weaponSpreadPlusAim, weaponSwitch, healthWorking, healthAttacking, fovAim, extraStat);

            // Dictionary.Add throws if the reply carries the same key twice.
            upgradeLevelsData.Add(key, data);
        }

        // The cache is filled here, before the success callback runs, so a later Execute on any
        // instance takes the cached path.
        SessionState2.overclockerLevelDataCollection = upgradeLevelsData;

        _onSuccessCallback = () =>
        {
            IServiceAnswer<Dictionary<uint, OverclockerLevelData>> answer = _answer as IServiceAnswer<Dictionary<uint, OverclockerLevelData>>;
            if (answer != null && answer.succeed != null)
                answer.succeed(createDictionaryCopy());

            setDone();
        };
    }

    Dictionary<uint, OverclockerLevelData> createDictionaryCopy()
    {
        var copiedUpgrades = new Dictionary<uint, OverclockerLevelData>();
        // Reads the session cache, so it must only run once the cache is set: on the cached path
        // of Execute or from the success callback.
        foreach (KeyValuePair<uint, OverclockerLevelData> pair in SessionState2.overclockerLevelDataCollection)
            copiedUpgrades.Add(pair.Key, new OverclockerLevelData(pair.Value));

        return copiedUpgrades;
    }

    /// <summary>
    /// Marks the task finished with progress 1, then notifies the completion handlers with true. It
    /// runs on both the cached and the network path.
    /// </summary>
    void setDone()
    {
        setIsDone(true);
        setProgress(1);

        if (_onCompleteCallback != null)
            _onCompleteCallback(true);
    }
}
