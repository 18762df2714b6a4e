/*
 * The audio events the game posts to Fabric, and their Fabric event names: StringEvents holds the
 * name of each event at the index of its value (the name of the enum member), so callers may post
 * an event by value or by index.
 */
using System;

internal enum AudioFabricGameEvents
{
    UIButtonSelect,
    UIButtonError,
    UIMenuOpen,
    UIMenuClosed,
    ToolTipAppear,
    ToolTipDisappear,
    ToolTipEyeAppear,
    ToolTipEyeDisappear,
    TeamBaseUnderAttack,
    TFTUnderAttackVO,
    MFTUnderAttackVO,
    BFTUnderAttackVO,
    FusionShieldOn,
    FusionShieldOff,
    FusionShieldOnVO,
    FusionShieldOffVO,
    ProtCore_PreSpawnNot,
    ProtCore_CoreSpawned,
    ProtCore_AllyHasCore,
    ProtCore_EnemyHasCore,
    ProtCore_AllySpawnOPBot,
    ProtCore_EnemySpawnOPBot,
    // Posted by index (57) when a team mate's shot hits the player.
    FriendlyFireHit = 57,
}

internal static class AudioFabricEvent
{
    public static readonly string[] StringEvents = BuildNames();

    public static string Name(AudioFabricGameEvents gameEvent)
    {
        return StringEvents[(int)gameEvent];
    }

    private static string[] BuildNames()
    {
        Array values = Enum.GetValues(typeof(AudioFabricGameEvents));
        string[] names = new string[(int)AudioFabricGameEvents.FriendlyFireHit + 1];
        foreach (AudioFabricGameEvents value in values)
        {
            names[(int)value] = value.ToString();
        }
        return names;
    }
}
