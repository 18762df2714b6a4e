/// <summary>
/// Base for Photon event handlers: subclasses give an event code, and OnEvent forwards EventData to
/// HandleEvent.
/// </summary>
internal abstract class PhotonEventHandlerBase {
	protected abstract void HandleEvent(ExitGames.Client.Photon.EventData eventData);
	public abstract int EventCode();
	protected PhotonEventHandlerBase() {}
	public void OnEvent(ExitGames.Client.Photon.EventData eventData) {
		HandleEvent(eventData);
	}
}
