/*
 * Svelto component run during a world switch, exposing its fade flag, priority and duration.
 */
using Svelto.ES.Legacy;

public interface IRunOnWorldSwitching : IComponent
{
    bool FadeIn { get; }

    int Priority { get; }

    float Duration { get; }

    void Execute (bool swithingIn);
}
