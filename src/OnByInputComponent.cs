/// <summary>
/// Two input component contracts: one switched locked or unlocked through SetLocked, and one fired
/// by a single Trigger call.
/// </summary>
internal interface ComponentBase : IInputComponent, Svelto.ES.Legacy.IComponent
{
    void SetLocked(bool locked);
}

internal interface ModeComponent : IInputComponent, Svelto.ES.Legacy.IComponent
{
    void Trigger();
}
