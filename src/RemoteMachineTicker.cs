/*
 * Forwards FixedUpdate, Update and OnEnable to an IMachineUpdater. The updater is set through the
 * write-only updater property and receives fixed or frame delta time.
 */
using UnityEngine;

public sealed class RemoteMachineTicker : MonoBehaviour
{
    private IMachineUpdater machineUpdater;

    public IMachineUpdater updater
    {
        set { machineUpdater = value; }
    }

    IMachineUpdater updaterPrivate()
    {
        return machineUpdater;
    }

    void FixedUpdate()
    {
        updaterPrivate().FixedTick(Time.fixedDeltaTime);
    }

    void OnDisable()
    {
        if (updaterPrivate() is ClientPredictor)
        {
            (updaterPrivate() as ClientPredictor).OnDisabled();
        }
    }

    void Update()
    {
        updaterPrivate().Tick(Time.deltaTime);
    }

    void OnEnable()
    {
        // OnEnable can run before updater is assigned, so the call is skipped while it is null.
        if (updaterPrivate() != null)
        {
            updaterPrivate().OnEnable();
        }
    }
}
