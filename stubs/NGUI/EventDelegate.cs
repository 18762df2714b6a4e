/* Stand-in for NGUI's EventDelegate: a callback held either as a delegate or as a target
   MonoBehaviour plus the name of a parameterless method on it (as the editor wires them, and as a
   delegate on a MonoBehaviour's method is kept). It is serialized with its target, so a copy made
   by Instantiate calls the copy's target. The static helpers add to, test and run the lists that
   buttons, toggles, inputs and tweens keep. */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;

    [SerializeField]
    MonoBehaviour mTarget;
    [SerializeField]
    string mMethodName;
    [System.NonSerialized]
    Callback mCachedCallback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mTarget = call.Target as MonoBehaviour;
        if (mTarget != null)
        {
            mMethodName = call.Method.Name;
        }
        else
        {
            mCachedCallback = call;
        }
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public bool isValid
    {
        get
        {
            if (mCachedCallback != null)
            {
                return true;
            }
            return mTarget != null && !string.IsNullOrEmpty(mMethodName);
        }
    }

    /// <summary>
    /// A delegate that names a method runs only while its target is enabled and active.
    /// </summary>
    bool isEnabled
    {
        get
        {
            if (mCachedCallback != null)
            {
                return true;
            }
            return mTarget != null && mTarget.enabled && mTarget.gameObject.activeInHierarchy;
        }
    }

    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return false;
        }
        MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
        if (method == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return false;
        }
        method.Invoke(mTarget, null);
        return true;
    }

    static MethodInfo FindMethod(System.Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo method = t.GetMethod(name, flags, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                return method;
            }
        }
        return null;
    }

    bool Matches(Callback call)
    {
        if (mCachedCallback != null)
        {
            return mCachedCallback.Equals(call);
        }
        return mTarget != null && ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
    }

    /// <summary>
    /// Runs every valid and enabled delegate of the list in order; one-shot delegates are removed
    /// once they have run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del == null)
            {
                ++i;
                continue;
            }
            if (del.isValid && del.isEnabled)
            {
                del.Execute();
            }
            if (i >= list.Count)
            {
                break;
            }
            if (list[i] != del)
            {
                continue;
            }
            if (del.oneShot)
            {
                list.RemoveAt(i);
                continue;
            }
            ++i;
        }
    }

    /// <summary>
    /// Runs the list as the sender's event: the sender is current while it runs, and no longer
    /// once it has run, even when a delegate throws (the engine logs the exception and goes on).
    /// </summary>
    internal static void Execute<T>(List<EventDelegate> list, T sender, ref T current) where T : class
    {
        current = sender;
        try
        {
            Execute(list);
        }
        finally
        {
            current = null;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null)
        {
            return false;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.isValid)
            {
                return true;
            }
        }
        return false;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    /// <summary>
    /// Adds the callback unless the list already holds it, in which case that entry is returned.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
        {
            return null;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate existing = list[i];
            if (existing != null && existing.Matches(callback))
            {
                return existing;
            }
        }
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null || list.Contains(ev))
        {
            return;
        }
        list.Add(ev);
    }
}
