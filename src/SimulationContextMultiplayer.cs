/// <summary>
/// Specializes UnityContext with MainSimulationMultiplayer as its type argument and adds no
/// members.
/// </summary>
public sealed class SimulationContextMultiplayer : UnityContext<MainSimulationMultiplayer>
{
}
