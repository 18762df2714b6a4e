/// <summary>
/// Turns a game mode availability state into a localized message. The constructor maps each handled
/// state to a string key, with Enabled mapped to an empty one, and GetMessage passes that key
/// through Localization.Get. A state with no entry makes the dictionary indexer throw
/// KeyNotFoundException.
/// </summary>
class GameModeAvailabilityMessages
{
    System.Collections.Generic.Dictionary<GameModeAvailabilityState, string> messages;

    public GameModeAvailabilityMessages()
    {
        messages = new System.Collections.Generic.Dictionary<GameModeAvailabilityState, string>
        {
            { GameModeAvailabilityState.Enabled, "" },

            { GameModeAvailabilityState.MegabotNotAllowed, StringResolver.ResolveString(85277857) },
            { GameModeAvailabilityState.MegabotCpuTooLow, StringResolver.ResolveString(85278540) },

            { GameModeAvailabilityState.RankingTooLowLocked, StringResolver.ResolveString(85278581) },
            { GameModeAvailabilityState.PlatoonLocked, StringResolver.ResolveString(85278487) },
            { GameModeAvailabilityState.PlayerLevelTooLow, StringResolver.ResolveString(85278525) },
        };
    }

    public string GetMessage(GameModeAvailabilityState state)
    {
        return Localization.Get(messages[state]);
    }
};
