/*
 * Supplies a dictionary of cube type statistics, either from the session-wide
 * SessionState2.CachedCubeList or by sending a LOAD_CUBE_LIST message through BaseService and
 * parsing the reply. Callers attach the answer with SetAnswer and completion callbacks with
 * OnComplete before calling Execute. ParseData fills the cache, so every later Execute in the
 * session takes the cached branch. Both branches end in Done, which marks the task finished at
 * progress 1 and reports true to the completion callbacks.
 */
#region

using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

#endregion

internal sealed class CubeListService : BaseService, IAnswerOnComplete<Dictionary<CubeTypeID, CubeTypeStats>>, CubeTypeRequest, IServiceRequest, IAbstractTask, ITask
{
    /// <summary>
    /// Multicast list built by OnComplete. Registering the same action twice makes it run twice,
    /// and Done skips the call while nothing is registered.
    /// </summary>
    Action<bool> onComplete;
    bool _isDone;
    float _progress;

    public CubeListService() : base(ServerOperationCode.LOAD_CUBE_LIST)
    {

    }

    public bool isDone
    {
        get { return this._isDone; }

    }

    void SetDone(bool aValue)
    {
        _isDone = aValue;
    }

    public float progress
    {
        get { return this._progress; }
    }

    void SetProgress(float aValue)
    {
        _progress = aValue;
    }

    public IAbstractTask OnComplete(Action<bool> aAction)
    {
        onComplete += aAction;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<CubeTypeID, CubeTypeStats>> answer)
    {
        this._answer = answer;
        return this;
    }

    public override void Execute()
    {
        if (SessionState2.CachedCubeList == null)
        {
            base.Execute();
        }
        else
        {
            // The as cast yields null when no answer was set or when it carries another result
            // type. In that case succeed is skipped but Done still runs. Here succeed is called
            // directly, whereas ParseData defers it through _onSuccessCallback.
            IServiceAnswer<Dictionary<CubeTypeID, CubeTypeStats>> answer = this._answer as IServiceAnswer<Dictionary<CubeTypeID, CubeTypeStats>>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(SessionState2.CachedCubeList);
            }
            Done();
        }
    }

    protected override Message SetupMessage()
    {
        return Message.Create(StringResolver.ResolveString(85249545), new object[0]);
    }

    /// <summary>
    /// The reply is flat: index 0 holds the cube count, followed by 21 values per cube in the fixed
    /// order read below. For example, the first cube's id sits at index 1 and the second cube's id
    /// at 1 + 21 = 22, so adding, removing or reordering a read shifts every later cube.
    /// </summary>
    protected override void ParseData(Message message)
    {
        Dictionary<CubeTypeID, CubeTypeStats> cubes = new Dictionary<CubeTypeID, CubeTypeStats>();
        uint index = 0;

        int count = message.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            uint           cubeId          = message.GetUInt(index++);
            float          damage          = message.GetFloat(index++);
            uint           range           = message.GetUInt(index++);
            float          fireRate        = message.GetFloat(index++);
            int            ammoCount       = message.GetInt(index++);
            bool           isAutomatic     = message.GetBoolean(index++);
            int            projectileCount = message.GetInt(index++);
            float          spread          = message.GetFloat(index++);
            bool           canCharge       = message.GetBoolean(index++);
            bool           isSplash        = message.GetBoolean(index++);
            bool           isHoming        = message.GetBoolean(index++);
            bool           isHitscan       = message.GetBoolean(index++);
            WeaponCategory category        = (WeaponCategory) message.GetUInt(index++);
            uint           cost            = message.GetUInt(index++);
            uint           cooldown        = message.GetUInt(index++);
            float          minAccuracy     = message.GetFloat(index++);
            float          maxAccuracy     = message.GetFloat(index++);
            float          recoil          = message.GetFloat(index++);
            bool           isProtected     = message.GetBoolean(index++);
            bool           isHealing       = message.GetBoolean(index++);
            uint           cpu             = message.GetUInt(index++);

            // Constructor arguments follow a different order than the reads. A cube id repeated in
            // the message makes Dictionary.Add throw.
            cubes.Add((CubeTypeID) cubeId, new CubeTypeStats(damage, range, spread, fireRate, ammoCount, projectileCount, category, cost,
                isAutomatic, canCharge, isSplash, isHoming, isHitscan, cpu, minAccuracy, maxAccuracy, recoil, isProtected, isHealing, cooldown, null, null));
        }

        SessionState2.CachedCubeList = cubes;

        _onSuccessCallback = delegate
        {
            IServiceAnswer<Dictionary<CubeTypeID, CubeTypeStats>> answer = this._answer as IServiceAnswer<Dictionary<CubeTypeID, CubeTypeStats>>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(cubes);
            }
        };

        Done();
    }

    void Done()
    {
        SetDone(true);
        SetProgress(1f);

        if (onComplete != null)
        {
            onComplete(true);
        }
    }
}
