/// <summary>
/// Presenter for the lobby session state: each lobby update sets the active flag from whether the
/// message is closed, then updates the session.
/// </summary>
internal sealed class LobbyState : SessionPresenterBase
{
  public LobbyState()
  {
  }

  public void HandleLobbyUpdate(ChatMessage message)
  {
    this.ApplyUpdate(message);
  }

  protected override string GetStateName()
  {
    return SessionPresenterBase.SessionStates.Lobby.ToString();
  }

  private void ApplyUpdate(ChatMessage message)
  {
    this.isActive = !message.IsClosed();
    this.UpdateSession(message);
  }
}
