/* Part of the engine stand-in: finds and calls the script methods the engine calls by name
   (Awake, Update, OnApplicationQuit, SendMessage targets, ...), private ones included. An
   exception thrown by a script is logged and the caller goes on, as in the engine. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class MessageTable
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        /* The method of that name and parameter count (-1: any), searched from the script's own
           class up to MonoBehaviour. */
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            MethodInfo found;
            if (cache.TryGetValue((type, name, parameterCount), out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(Flags))
                {
                    if (method.Name == name && !method.IsGenericMethodDefinition
                        && (parameterCount < 0 || method.GetParameters().Length == parameterCount))
                    {
                        found = method;
                        break;
                    }
                }
            }
            cache[(type, name, parameterCount)] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour behaviour, string name)
        {
            return FindMethod(behaviour.GetType(), name, 0) != null;
        }

        /* Calls a parameterless message; a Start that returns IEnumerator runs as a coroutine. */
        internal static void Send(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name, 0);
            if (method == null)
            {
                return;
            }
            object result = Invoke(method, behaviour, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.StartCoroutine(routine);
            }
        }

        /* SendMessage: a method of that name with one parameter or none; true if one was found. */
        internal static bool SendWithValue(MonoBehaviour behaviour, string name, object value)
        {
            Type type = behaviour.GetType();
            MethodInfo withValue = FindMethod(type, name, 1);
            MethodInfo without = FindMethod(type, name, 0);
            if (withValue != null && (value != null || without == null))
            {
                Invoke(withValue, behaviour, new[] { value });
                return true;
            }
            if (without != null)
            {
                Invoke(without, behaviour, null);
                return true;
            }
            return false;
        }

        static object Invoke(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
