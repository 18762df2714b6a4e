/*
 * A player's record added to the battle (the player's id and name), handed out with the
 * registries its listeners look the player's machine up in.
 */
internal sealed class PairChangedEvent
{
    public readonly int playerId;
    public readonly string name;
    public readonly TargetObjectProvider objectProvider;
    public readonly CameraProbe cameraProbe;
    public readonly ITargetRegistry targetFilter;

    public PairChangedEvent(int playerId, string name, TargetObjectProvider objectProvider, CameraProbe cameraProbe, ITargetRegistry targetFilter)
    {
        this.playerId = playerId;
        this.name = name;
        this.objectProvider = objectProvider;
        this.cameraProbe = cameraProbe;
        this.targetFilter = targetFilter;
    }

    public int PlayerId
    {
        get { return playerId; }
    }

    public string Name
    {
        get { return name; }
    }

    public int targetId
    {
        get { return playerId; }
    }
}
