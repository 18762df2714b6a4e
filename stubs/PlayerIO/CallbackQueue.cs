/* Stand-in for the way PlayerIO's client hands its results to the game: nothing is answered
   inside the call that asks for it. Results, messages and disconnects are queued and run on the
   engine's frame loop, by a hidden MonoBehaviour on a GameObject that survives scene loads. Each
   frame runs what was queued before that frame began, so every hop between client and server
   takes one frame. What is still queued when the engine tears its world down goes with it. */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayerIOClient
{
    internal sealed class CallbackQueue : MonoBehaviour
    {
        static readonly Queue<Action> pending = new Queue<Action>();
        static CallbackQueue runner;

        internal static void Post(Action action)
        {
            lock (pending)
            {
                pending.Enqueue(action);
            }
            EnsureRunner();
        }

        static void EnsureRunner()
        {
            if (runner == null)
            {
                GameObject host = new GameObject("PlayerIOCallbackQueue");
                host.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(host);
                runner = host.AddComponent<CallbackQueue>();
            }
        }

        void Update()
        {
            int count;
            lock (pending)
            {
                count = pending.Count;
            }
            for (int i = 0; i < count; i++)
            {
                Action action;
                lock (pending)
                {
                    action = pending.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void OnDestroy()
        {
            lock (pending)
            {
                pending.Clear();
            }
        }
    }
}
