/*
 * Fetches tier data from the server once and caches it in five parallel SessionState2 lists, and
 * later Execute calls answer straight from that cache. As a task it reports isDone and progress,
 * which jump from false and 0 to true and 1 once data is ready. At that point it invokes every
 * OnComplete subscriber with true.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadTierDataService : BaseService, IAnswerOnComplete<SampleBuffers>, MarketRequest, IServiceRequest, IAbstractTask, ITask
{
    private Action<bool> onComplete;

    private bool done;

    private float progressValue;

    public LoadTierDataService()
        : base(ServerOperationCode.LOAD_TIER_DATA)
    {
    }

    public bool isDone
    {
        get
        {
            return done;
        }
    }

    private void SetDone(bool a)
    {
        done = a;
    }

    public float progress
    {
        get
        {
            return progressValue;
        }
    }

    private void SetProgress(float a)
    {
        progressValue = a;
    }

    public IAbstractTask OnComplete(Action<bool> a)
    {
        // Delegate.Combine appends each subscriber, so several callers can wait on one request.
        onComplete = (Action<bool>)System.Delegate.Combine(onComplete, a);
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<SampleBuffers> a)
    {
        base._answer = a;
        return this;
    }

    public override void Execute()
    {
        // Only tierDurations is checked, since ParseData assigns all five lists together. While it
        // is null, base.Execute sends the request.
        if (SessionState2.tierDurations == null)
        {
            base.Execute();
            return;
        }
        IServiceAnswer<SampleBuffers> serviceAnswer = base._answer as IServiceAnswer<SampleBuffers>;
        if (serviceAnswer != null && serviceAnswer.succeed != null)
        {
            serviceAnswer.succeed(new SampleBuffers(SessionState2.tierDurations, SessionState2.tierItemIds, SessionState2.tierCounts, SessionState2.tierLabels, SessionState2.tierLevels));
        }
        // The task also completes on this cached path, just as ParseData completes it on the
        // server path.
        this.NotifyComplete();
    }

    protected override Message SetupMessage()
    {
        return Message.Create(StringResolver.ResolveString(85248534), new object[0]);
    }

    protected override void ParseData(Message a)
    {
        // Reads a count at index 0, then count records of five values each in the order float,
        // uint, uint, string, uint. With count 2, the records sit at indices 1–5 and 6–10.
        uint num = 0u;
        int count = a.GetInt(num++);
        List<float> list = new List<float>();
        List<uint> list2 = new List<uint>();
        List<uint> list3 = new List<uint>();
        List<string> list4 = new List<string>();
        List<uint> list5 = new List<uint>();
        for (int i = 0; i < count; i++)
        {
            list.Add(a.GetFloat(num++));
            list2.Add(a.GetUInt(num++));
            list3.Add(a.GetUInt(num++));
            list4.Add(a.GetString(num++));
            list5.Add(a.GetUInt(num++));
        }
        // The lists are stored before the success callback is set, so AnswerSuccess builds its
        // SampleBuffers from this response.
        SessionState2.tierDurations = list;
        SessionState2.tierItemIds = list2;
        SessionState2.tierCounts = list3;
        SessionState2.tierLabels = list4;
        SessionState2.tierLevels = list5;
        base._onSuccessCallback = new System.Action(this.AnswerSuccess);
        this.NotifyComplete();
    }

    private void NotifyComplete()
    {
        this.SetDone(true);
        this.SetProgress(1f);
        if (onComplete != null)
        {
            onComplete(true);
        }
    }

    private void AnswerSuccess()
    {
        IServiceAnswer<SampleBuffers> serviceAnswer = base._answer as IServiceAnswer<SampleBuffers>;
        if (serviceAnswer != null && serviceAnswer.succeed != null)
        {
            serviceAnswer.succeed(new SampleBuffers(SessionState2.tierDurations, SessionState2.tierItemIds, SessionState2.tierCounts, SessionState2.tierLabels, SessionState2.tierLevels));
        }
    }
}
