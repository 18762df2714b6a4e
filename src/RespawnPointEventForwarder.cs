/// <summary>
/// Passes a player id and transform message on, tagged with the FreeRespawnPoint network event.
/// </summary>
internal sealed class RespawnPointEventForwarder : zx
{
	protected override void __n593ddbbef59daed950d4fa99(int playerId, MachineTransformMessage message)
	{
		apjz.__n593ddbbef59daed950d4fa99(NetworkEvents.NetworkEvent.FreeRespawnPoint, playerId, message);
	}
}
