/*
 * The mouse cursor's mode as a stack: the cursor is free while any screen asks for it to be
 * free, and locked (or locked with keys ignored) otherwise. The engine's cursor lock follows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class CursorMode : ICursorMode
{
    readonly Stack<Mode> _modes = new Stack<Mode>();

    public event Action<Mode> OnSwitch = delegate { };

    public Mode currentMode
    {
        get { return _modes.Count > 0 ? _modes.Peek() : Mode.Lock; }
    }

    public void PushFreeMode()
    {
        Push(Mode.Free);
    }

    public void PushNoKeyInputMode()
    {
        Push(Mode.LockNoKeyInput);
    }

    public void PopFreeMode()
    {
        if (_modes.Count > 0)
        {
            _modes.Pop();
        }
        Apply();
    }

    void Push(Mode mode)
    {
        _modes.Push(mode);
        Apply();
    }

    void Apply()
    {
        Screen.lockCursor = currentMode != Mode.Free;
        OnSwitch(currentMode);
    }
}
