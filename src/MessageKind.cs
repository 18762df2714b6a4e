/*
 * MessageKind: who or what a chat line comes from, which picks its colour. ConfigKind: the scene
 * a ChatController serves, the mothership (Default) or a battle.
 */
internal enum MessageKind
{
    Default,
    System,
    Team,
    Developer,
    Whisper,
    Warning,
    Staff,
    Member,
    Player,
    Error
}

internal enum ConfigKind
{
    Default,
    Battle
}
