/*
 * Whether the player may play the Pit: it is a free-for-all, so a player in a platoon may not. It
 * follows the platoon updates the lobby sends.
 */
internal sealed class PitModeAvailability
{
    bool _inPlatoon;

    /// <summary>
    /// The platoon state the lobby sent.
    /// </summary>
    public void SetPlatoonState(ChatMessage platoon)
    {
        _inPlatoon = platoon.IsInPlatoon();
    }

    public GameModeAvailabilityState CanUsePit()
    {
        return _inPlatoon ? GameModeAvailabilityState.PlatoonLocked : GameModeAvailabilityState.Enabled;
    }
}
