/*
 * Lets other code veto an application quit and run actions when a quit goes ahead. On injection it
 * creates a GameObject with a QuitListener and hands it this controller. TryQuit asks every
 * registered condition, cancels the quit if any condition returns false, and otherwise runs the
 * quit actions.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

sealed class QuitGuard : ComponentBase2
{
    //StartingDelegates
    Func<bool> applicationQuittingCondition;
    /// <summary>
    /// Starts as an empty delegate, so InvokeQuitActions can invoke it with no actions added.
    /// Conditions have no such default, so TryQuit checks them for null.
    /// </summary>
    Action applicationQuittingAction = delegate{};
    //EndDelegates

    [MethodImpl(MethodImplOptions.Synchronized)]
    void AddQuitConditionLocked(Func<bool> value)
    {
        applicationQuittingCondition += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    void RemoveQuitConditionLocked(Func<bool> value)
    {
        applicationQuittingCondition -= value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    void AddQuitActionLocked(Action value)
    {
        applicationQuittingAction += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    void RemoveQuitActionLocked(Action value)
    {
        applicationQuittingAction -= value;
    }
	//End delegates

    public void OnDependenciesInjected()
    {
        GameObject quitListenerGO = new GameObject(StringResolver.ResolveString(85266611));
        QuitListener listener = quitListenerGO.AddComponent<QuitListener>();
        
        listener.SetController(this);
    }
    
    public void TryQuit()
    {
        bool shouldQuitApplication = true;

        // Conditions are combined with &=, so every condition runs even after one has returned
        // false. Conditions returning true, false and true give false, which cancels the quit.
        // With no conditions added, the quit proceeds.
        if (applicationQuittingCondition != null)
            foreach (Delegate del in applicationQuittingCondition.GetInvocationList())
            {
                var cond = del as Func<bool>;
                shouldQuitApplication &= cond();
            }
        
        if (shouldQuitApplication == false)
        {
            Utility.Console.Log(StringResolver.ResolveString(85266598));
            // Cancels the quit that is already in progress in Unity, so the quit actions are not
            // run.
            Application.CancelQuit();
        }
        else
        {
            InvokeQuitActions();
        }
    }
    
    public void InvokeQuitActions()
    {
        applicationQuittingAction();
    }

    public void AddQuitCheck(Func<bool> toAdd)
    {
        applicationQuittingCondition += toAdd;
    }

    public void RemoveQuitCheck(Func<bool> toRemove)
    {
        applicationQuittingCondition -= toRemove;
    }

    public void AddQuitAction(Action toAdd)
    {
        applicationQuittingAction += toAdd;
    }

    public void RemoveQuitAction(Action toRemove)
    {
        applicationQuittingAction -= toRemove;
    }
}
