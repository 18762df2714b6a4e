/// <summary>
/// Specializes UnityContext with MainSimulationTestMode as its type argument and adds no members.
/// </summary>
public sealed class SimulationContextTestMode : UnityContext<MainSimulationTestMode>
{
}
