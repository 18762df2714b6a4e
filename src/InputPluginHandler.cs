/*
 * Connects input buttons to registered input components. RegisterComponent subscribes a
 * component's handlers to one private event per input kind, depending on which types it is, and
 * Execute polls InputService and raises the matching events. A component of several of these types
 * joins each matching event. UnregisterComponent removes the same handlers, so it needs the same
 * instance that was registered.
 */
using System;
using Svelto.ES.Legacy;

internal sealed class InputPluginHandler : IInputPlugin, IComponent
{
    /// <summary>
    /// Each event starts with an empty delegate, so Execute can raise it when no component is
    /// registered without a null check.
    /// </summary>
    private event Action<bool> OnToggle = delegate { };
    private event Action OnPrimary = delegate { };
    private event Action OnFire = delegate { };
    private event Action OnGameMode = delegate { };
    private event Action OnMode = delegate { };
    private event Action OnQuaternary = delegate { };

    public void RegisterComponent(IInputComponent component)
    {
        if (component is ComponentBase)
            OnToggle += (component as ComponentBase).SetLocked;
        if (component is FireInputComponent)
            OnFire += (component as FireInputComponent).OnFireInput;
        if (component is PrimaryInputComponent)
            OnPrimary += (component as PrimaryInputComponent).OnPrimaryInput;
        if (component is GameModeComponent)
            OnGameMode += (component as GameModeComponent).OnGameModeInput;
        if (component is ModeComponent)
            OnMode += (component as ModeComponent).Trigger;
        if (component is QuaternaryInputComponent)
            OnQuaternary += (component as QuaternaryInputComponent).OnQuaternaryInput;
    }

    public void UnregisterComponent(IInputComponent component)
    {
        if (component is ComponentBase)
            OnToggle -= (component as ComponentBase).SetLocked;
        if (component is FireInputComponent)
            OnFire -= (component as FireInputComponent).OnFireInput;
        if (component is PrimaryInputComponent)
            OnPrimary -= (component as PrimaryInputComponent).OnPrimaryInput;
        if (component is GameModeComponent)
            OnGameMode -= (component as GameModeComponent).OnGameModeInput;
        if (component is ModeComponent)
            OnMode -= (component as ModeComponent).Trigger;
        if (component is QuaternaryInputComponent)
            OnQuaternary -= (component as QuaternaryInputComponent).OnQuaternaryInput;
    }

    public void Execute()
    {
        // One button drives the toggle: pressing raises true and releasing raises false, passed to
        // each registered ComponentBase.SetLocked.
        if (InputService.GetInstance().GetButtonDown(StringResolver.ResolveString(85303561)))
        {
            OnToggle(true);
        }
        else if (InputService.GetInstance().GetButtonUp(StringResolver.ResolveString(85303561)))
        {
            OnToggle(false);
        }

        // The fire button is checked on its own, so it can fire in the same call as any of the
        // buttons below.
        if (InputService.GetInstance().GetButtonDown(StringResolver.ResolveString(85289570)))
        {
            OnFire();
        }

        // These four form an else-if chain: if several go down in the same call, only the first in
        // this order raises its event.
        if (InputService.GetInstance().GetButtonDown(StringResolver.ResolveString(85289494)))
        {
            OnPrimary();
        }
        else if (InputService.GetInstance().GetButtonDown(StringResolver.ResolveString(85289479)))
        {
            OnGameMode();
        }
        else if (InputService.GetInstance().GetButtonDown(StringResolver.ResolveString(85289514)))
        {
            OnMode();
        }
        else if (InputService.GetInstance().GetButtonDown(StringResolver.ResolveString(85227148)))
        {
            OnQuaternary();
        }
    }
}
