/// <summary>
/// Reads an int from parameter 8 of each incoming event with code 5 and passes it to Notify.
/// </summary>
internal sealed class CounterEventHandler : EventHandlerBase<int>, IDataContainer<int>, ICallbackListener<int>, IEntityView, IGameEntity
{
  public CounterEventHandler()
  {
  }

  public override int GetEventCode()
  {
    return 5;
  }

  protected override void HandleEvent(ExitGames.Client.Photon.EventData eventData)
  {
    int value = (int)eventData.Parameters[8];
    Notify(value);
  }
}
