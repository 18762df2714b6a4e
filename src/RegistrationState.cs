/// <summary>
/// Registration lifecycle states, numbered 0 for Registering through 5 for Deregistered.
/// </summary>
internal enum RegistrationState
{
    Registering,
    Registered,
    Blocked,
    EnteringGame,
    Deregistering,
    Deregistered,
}
