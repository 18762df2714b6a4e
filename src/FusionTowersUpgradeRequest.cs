/*
 * Loads fusion-tower upgrade data once per session and hands each caller its own copy. Execute
 * answers straight from SessionState2.fusionTowersData when that is already set and completes at
 * once; otherwise it defers to the base service. ParseData then fills that cache from the reply
 * and sets the success callback. In both paths Complete marks the task done, sets progress to 1
 * and raises the OnComplete listeners with true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

sealed class FusionTowersUpgradeRequest : Services.Web.PlayerIO.BaseService, Svelto.ServiceLayer.IAnswerOnComplete<FusionTowersData>, IServiceResultHandler, Svelto.ServiceLayer.IServiceRequest, Svelto.Tasks.IAbstractTask, Svelto.Tasks.ITask
{
  System.Action<bool> onComplete;
  bool done;
  public bool isDone
  {
    get
    {
      return this.done;
    }
  }

  void SetDone(bool value)
  {
    this.done = value;
  }

  float progressValue;
  public float progress
  {
    get
    {
      return this.progressValue;
    }
  }

  void SetProgress(float value)
  {
    this.progressValue = value;
  }

  /// <summary>
  /// Listeners are chained with +=, so several callers can wait on one request.
  /// </summary>
  public Svelto.Tasks.IAbstractTask OnComplete(System.Action<bool> callback)
  {
    this.onComplete += callback;
    return this;
  }

  public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<FusionTowersData> answer)
  {
    this._answer = answer;
    return this;
  }

  public override void Execute()
  {
    if (SessionState2.fusionTowersData != null)
    {
      // _answer is cast back to the typed answer; nothing is sent when the cast fails or succeed
      // is null.
      Svelto.ServiceLayer.IServiceAnswer<FusionTowersData> answer = this._answer as Svelto.ServiceLayer.IServiceAnswer<FusionTowersData>;
      if (answer != null)
      {
        if (answer.succeed != null)
        {
          answer.succeed(this.CloneCachedData());
        }
      }

      this.Complete();
    }
    else
    {
      base.Execute();
    }
  }

  protected override PlayerIOClient.Message SetupMessage()
  {
    return PlayerIOClient.Message.Create(StringResolver.ResolveString(85238272), new System.Object[0]);
  }

  protected override void ParseData(PlayerIOClient.Message message)
  {
    // The reply is read in order from index 0: an int count, then a uint key and two floats for
    // each entry, then two trailing floats. With a count of 2, the entries sit at 1–3 and 4–6 and
    // the trailing floats at 7 and 8.
    uint index = 0u;
    System.Collections.Generic.Dictionary<uint, FusionTowersUpgradeData> upgrades = new System.Collections.Generic.Dictionary<uint, FusionTowersUpgradeData>();
    for (int count = message.GetInt(index++), i = 0; i < count; i++)
    {
      uint key = message.GetUInt(index++);
      float first = message.GetFloat(index++);
      float second = message.GetFloat(index++);
      FusionTowersUpgradeData upgrade = new FusionTowersUpgradeData(first, second);
      // Dictionary.Add throws ArgumentException if the reply repeats a key.
      upgrades.Add(key, upgrade);
    }

    // Arguments are evaluated left to right, so the float at the lower index fills the
    // constructor's first float, the same slot CloneCachedData fills from updateBonusFromMinute.
    FusionTowersData data = new FusionTowersData(message.GetFloat(index++), message.GetFloat(index++), upgrades);
    SessionState2.fusionTowersData = data;
    this._onSuccessCallback = () => {
      Svelto.ServiceLayer.IServiceAnswer<FusionTowersData> answer = this._answer as Svelto.ServiceLayer.IServiceAnswer<FusionTowersData>;
      if (answer != null)
      {
        if (answer.succeed != null)
        {
          answer.succeed(this.CloneCachedData());
        }
      }
    };
    this.Complete();
  }

  FusionTowersData CloneCachedData()
  {
    // Builds a new dictionary with new FusionTowersUpgradeData entries from the copy constructor,
    // so the cached dictionary itself is never handed out.
    System.Collections.Generic.Dictionary<uint, FusionTowersUpgradeData> upgrades = new System.Collections.Generic.Dictionary<uint, FusionTowersUpgradeData>();
    foreach (System.Collections.Generic.KeyValuePair<uint, FusionTowersUpgradeData> entry in SessionState2.fusionTowersData.upgradeData)
    {
      upgrades.Add(entry.Key, new FusionTowersUpgradeData(entry.Value));
    }

    FusionTowersData data = new FusionTowersData(SessionState2.fusionTowersData.updateBonusFromMinute, SessionState2.fusionTowersData.updateBonusToMinute, upgrades);
    return data;
  }

  void Complete()
  {
    this.SetDone(true);
    this.SetProgress(1f);
    if (this.onComplete != null)
    {
      this.onComplete(true);
    }
  }

  public FusionTowersUpgradeRequest()
    : base(ServerOperationCode.LOAD_FUSIONTOWERS_UPGRADE_DATA)
  {
  }
}
