/*
 * Follows the injected cursor mode. On each switch it walks every MonoBehaviour on this object and
 * its children, inactive ones included. IHandleGUIDisabler implementers get OnGUIEnable in
 * Mode.Free and OnGUIDisable otherwise. Every behaviour whose tag differs from the resolved string
 * is enabled only in Mode.Lock. The subscription made in Start is removed in OnDestroy.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class DisableOnGUIOpen : MonoBehaviour
{
    [Inject] public ICursorMode cursorMode { private get; set; }

    void Start()
    {
        this.cursorMode.OnSwitch += this.OnCursorModeSwitch;
    }

    void OnDestroy()
    {
        if (this.cursorMode != null)
        {
            this.cursorMode.OnSwitch -= this.OnCursorModeSwitch;
        }
    }

    void OnCursorModeSwitch(Mode mode)
    {
        MonoBehaviour[] behaviours = this.GetComponentsInChildren<MonoBehaviour>(true);
        foreach (MonoBehaviour behaviour in behaviours)
        {
            if (behaviour is IHandleGUIDisabler)
            {
                IHandleGUIDisabler handler = behaviour as IHandleGUIDisabler;
                if (mode == Mode.Free)
                {
                    handler.OnGUIEnable();
                }
                else
                {
                    handler.OnGUIDisable();
                }
            }

            if (behaviour.tag != StringResolver.ResolveString(85312829))
            {
                behaviour.enabled = mode == Mode.Lock;
            }
        }
    }
}
