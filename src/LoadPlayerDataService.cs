/// <summary>
/// Fetches load-balancing data once per session and gives it to the caller as PlayerData. When
/// SessionState2.LoadBalancingData is already set, Execute answers straight from it. Otherwise the
/// base service sends the message from SetupMessage, and ParseData fills the shared session field.
/// It then stores OnLoaded as the success callback, and OnLoaded delivers a new PlayerData wrapping
/// that field. SetAnswer must be called before Execute for a result to reach anyone.
/// </summary>
internal sealed class LoadPlayerDataService : Services.Web.PlayerIO.BaseService, Svelto.ServiceLayer.IAnswerOnComplete<PlayerData>, ILoadBalancingRequest, Svelto.ServiceLayer.IServiceRequest
{
  public LoadPlayerDataService() : base(ServerOperationCode.LOAD_LOADBALANCING)
  {
  }

  public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<PlayerData> answer)
  {
    _answer = answer;
    return this;
  }

  public override void Execute()
  {
    if (SessionState2.LoadBalancingData == null)
    {
      base.Execute();
    }
    else
    {
      Svelto.ServiceLayer.IServiceAnswer<PlayerData> answer = _answer as Svelto.ServiceLayer.IServiceAnswer<PlayerData>;
      if (answer != null && answer.succeed != null)
      {
        answer.succeed.Invoke(new PlayerData(SessionState2.LoadBalancingData));
      }
    }
  }

  protected override PlayerIOClient.Message SetupMessage()
  {
    return PlayerIOClient.Message.Create(StringResolver.ResolveString(85248489), new object[0]);
  }

  /// <summary>
  /// The message is read by position: a group count, then for each group an entry count and that
  /// many uints, then one float. For example, 2, 1, 7, 2, 3, 4, 0.5 gives tier 1 → [7], tier 2 →
  /// [3, 4] and ratio 0.5.
  /// </summary>
  protected override void ParseData(PlayerIOClient.Message message)
  {
    SessionState2.LoadBalancingData = new PlayerData();
    uint index = 0u;
    int groupCount = message.GetInt(index++);
    SessionState2.LoadBalancingData.EntriesByTier = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<uint>>(groupCount);
    for (int group = 0; group < groupCount; group++)
    {
      int entryCount = message.GetInt(index++);
      System.Collections.Generic.List<uint> entries = new System.Collections.Generic.List<uint>(entryCount);
      for (int entry = 0; entry < entryCount; entry++)
      {
        uint value = message.GetUInt(index++);
        entries.Add(value);
      }

      // Groups are keyed from 1, so the first group read becomes tier 1.
      SessionState2.LoadBalancingData.EntriesByTier.Add((uint)(group + 1), entries);
    }

    SessionState2.LoadBalancingData.Ratio = message.GetFloat(index++);
    // OnLoaded is stored only after parsing ends, so it always reads a fully filled
    // LoadBalancingData.
    _onSuccessCallback = new System.Action(OnLoaded);
  }

  private void OnLoaded()
  {
    Svelto.ServiceLayer.IServiceAnswer<PlayerData> answer = _answer as Svelto.ServiceLayer.IServiceAnswer<PlayerData>;
    if (answer != null && answer.succeed != null)
    {
      answer.succeed.Invoke(new PlayerData(SessionState2.LoadBalancingData));
    }
  }
}
