/// <summary>
/// Loads three integer progression values through a Photon operation, with two session caches in
/// front of it. Execute first answers from the nullable values in SessionState2.PremiumCache, then
/// from the raw table in SessionState2.ProgressionTable. Only when both are absent does it call the
/// base Execute, whose response arrives in OnOperationResponse. That handler parses the table,
/// fills both caches and reports. Each answering path marks the task done with progress 1, then
/// fires the service answer, then the OnComplete callbacks.
/// </summary>
internal sealed class LoadProgressionRequest : LoadRequestBase, Svelto.ServiceLayer.IAnswerOnComplete<ProgressionData>, IPhotonOperation, Svelto.ServiceLayer.IServiceRequest, Svelto.Tasks.IAbstractTask, Svelto.Tasks.ITask
{
  /// <summary>
  /// Combined OnComplete callbacks. It stays null until one is added, hence the null checks before
  /// each invoke.
  /// </summary>
  private System.Action<bool> _onComplete;
  private bool _isDone;
  private float _progress;
  public LoadProgressionRequest() : base(ServerOperationCode.LOAD_INCOME_SCALES_PREMIUM_FACTOR, 0)
  {
  }

  public bool isDone
  {
    get
    {
      return _isDone;
    }
  }

  private void SetDone(bool value)
  {
    _isDone = value;
  }

  public float progress
  {
    get
    {
      return _progress;
    }
  }

  private void SetProgress(float value)
  {
    _progress = value;
  }

  public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<ProgressionData> answer)
  {
    this.answer = answer;
    return this;
  }

  public Svelto.Tasks.IAbstractTask OnComplete(System.Action<bool> action)
  {
    _onComplete += action;
    return this;
  }

  /// <summary>
  /// Fixed operation code 5, placed into the OperationRequest built by createOperationRequest.
  /// </summary>
  protected override byte opCode
  {
    get { return 5; }
  }

  protected override ExitGames.Client.Photon.OperationRequest createOperationRequest()
  {
    return new ExitGames.Client.Photon.OperationRequest()
    {
      Parameters = new System.Collections.Generic.Dictionary<byte, object>(),
      OperationCode = opCode
    };
  }

  public override void Execute()
  {
    // Creates the cache holder on first use so the HasValue check below cannot hit null.
    if (SessionState2.PremiumCache == null)
    {
      SessionState2.PremiumCache = new PremiumCacheEntry();
    }

    // Only CachedValue1 is tested. OnOperationResponse writes all three values together and
    // ResetCache clears them together.
    if (SessionState2.PremiumCache.CachedValue1.HasValue)
    {
      Svelto.ServiceLayer.IServiceAnswer<ProgressionData> answer = this.answer as Svelto.ServiceLayer.IServiceAnswer<ProgressionData>;
      ProgressionData data = new ProgressionData();
      data.Value1 = SessionState2.PremiumCache.CachedValue1.Value;
      data.Value2 = SessionState2.PremiumCache.CachedValue2.Value;
      data.Value3 = SessionState2.PremiumCache.CachedValue3.Value;
      SetDone(true);
      SetProgress(1f);
      if (answer != null && answer.succeed != null)
      {
        answer.succeed.Invoke(data);
      }

      if (_onComplete != null)
      {
        _onComplete.Invoke(true);
      }
    }
    else if (SessionState2.ProgressionTable != null && SessionState2.ProgressionTable.ContainsKey(StringResolver.ResolveString(85250486)))
    {
      // Second level: the raw table from an earlier response is read again with the same three
      // keys Parse uses, without refilling PremiumCache.
      Svelto.ServiceLayer.IServiceAnswer<ProgressionData> answer = this.answer as Svelto.ServiceLayer.IServiceAnswer<ProgressionData>;
      ProgressionData data = new ProgressionData();
      data.Value1 = System.Convert.ToInt32(SessionState2.ProgressionTable[StringResolver.ResolveString(85250486)][(object)StringResolver.ResolveString(85250138)]);
      data.Value2 = System.Convert.ToInt32(SessionState2.ProgressionTable[StringResolver.ResolveString(85250486)][(object)StringResolver.ResolveString(85250135)]);
      data.Value3 = System.Convert.ToInt32(SessionState2.ProgressionTable[StringResolver.ResolveString(85250486)][(object)StringResolver.ResolveString(85250162)]);
      SetDone(true);
      SetProgress(1f);
      if (answer != null && answer.succeed != null)
      {
        answer.succeed.Invoke(data);
      }

      if (_onComplete != null)
      {
        _onComplete.Invoke(true);
      }
    }
    else
    {
      // With neither cache present, the request goes to the server and completes later in
      // OnOperationResponse.
      base.Execute();
    }
  }

  /// <summary>
  /// Clears both cache levels so the next Execute goes back to the server.
  /// </summary>
  public void ResetCache()
  {
    SessionState2.ProgressionTable = null;
    SessionState2.PremiumCache.CachedValue1 = null;
    SessionState2.PremiumCache.CachedValue2 = null;
    SessionState2.PremiumCache.CachedValue3 = null;
  }

  protected override void OnOperationResponse(ExitGames.Client.Photon.OperationResponse response)
  {
    Svelto.ServiceLayer.IServiceAnswer<ProgressionData> answer = this.answer as Svelto.ServiceLayer.IServiceAnswer<ProgressionData>;
    // Parameter 1 of the response holds the string-keyed table. If the expected entry is missing,
    // Parse returns an object with default values, and those defaults are still cached below.
    ProgressionData data = Parse((System.Collections.Generic.Dictionary<string, ExitGames.Client.Photon.Hashtable>)response.Parameters[1]);
    SetDone(true);
    SetProgress(1f);
    // Storing both the table and the three values lets either cache branch of Execute answer later
    // calls without a server trip.
    SessionState2.ProgressionTable = (System.Collections.Generic.Dictionary<string, ExitGames.Client.Photon.Hashtable>)response.Parameters[1];
    SessionState2.PremiumCache.CachedValue1 = data.Value1;
    SessionState2.PremiumCache.CachedValue2 = data.Value2;
    SessionState2.PremiumCache.CachedValue3 = data.Value3;
    if (answer != null && answer.succeed != null)
    {
      answer.succeed.Invoke(data);
    }

    if (_onComplete != null)
    {
      _onComplete.Invoke(true);
    }
  }

  /// <summary>
  /// Reads the three values from one entry of the table, converting each with Convert.ToInt32. If
  /// that entry is absent, the returned object keeps its defaults.
  /// </summary>
  private ProgressionData Parse(System.Collections.Generic.Dictionary<string, ExitGames.Client.Photon.Hashtable> table)
  {
    ProgressionData data = new ProgressionData();
    if (table.ContainsKey(StringResolver.ResolveString(85250486)))
    {
      data.Value1 = System.Convert.ToInt32(table[StringResolver.ResolveString(85250486)][(object)StringResolver.ResolveString(85250138)]);
      data.Value2 = System.Convert.ToInt32(table[StringResolver.ResolveString(85250486)][(object)StringResolver.ResolveString(85250135)]);
      data.Value3 = System.Convert.ToInt32(table[StringResolver.ResolveString(85250486)][(object)StringResolver.ResolveString(85250162)]);
    }

    return data;
  }
}
