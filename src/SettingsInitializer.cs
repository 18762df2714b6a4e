/// <summary>
/// Once the framework is initialized, passes every name and value in SettingsDefaults.lookup to the
/// injected chat controller's AddFriend, with false as the third argument.
/// </summary>
internal sealed class SettingsInitializer : Svelto.Context.IWaitForFrameworkInitialization
{
  private ChatController _chatController;
  public SettingsInitializer()
  {
  }

  [Svelto.IoC.Inject]
  private ChatController Chat
  {
    get
    {
      return _chatController;
    }

    set
    {
      _chatController = value;
    }
  }

  public void OnFrameworkInitialized()
  {
    foreach (string name in SettingsDefaults.lookup.Keys)
    {
      Chat.AddFriend(name, SettingsDefaults.lookup[name], false);
    }
  }
}
