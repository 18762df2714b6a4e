/// <summary>
/// Specializes UnityContext with MainSimulationSinglePlayerAI as its type argument and adds no
/// members.
/// </summary>
public sealed class SimulationContextSinglePlayerAI : UnityContext<MainSimulationSinglePlayerAI>
{
}
