/// <summary>
/// Write-only flag that marks an implementer as belonging to a remote player.
/// </summary>
public interface IRemoteMultiplayer
{
    bool isRemotePlayer { set; }
}
