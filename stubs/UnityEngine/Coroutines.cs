/* Part of the engine stand-in: runs coroutines. StartCoroutine steps a routine to its first
   yield at once; EngineHost resumes the waiting ones at their points in the frame: null and
   WaitForSeconds after Update (in a later frame), WaitForFixedUpdate after a fixed step,
   WaitForEndOfFrame after LateUpdate. A yielded IEnumerator runs nested; a yielded Coroutine or
   AsyncOperation is waited for. */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal enum ResumePoint
    {
        AfterUpdate,
        AfterFixedUpdate,
        EndOfFrame
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static int phase;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine was given no routine.");
                return null;
            }
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy || owner.gameObject.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.routine = routine;
            coroutine.methodName = methodName;
            coroutine.stack.Push(routine);
            running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            while (!coroutine.finished)
            {
                if (coroutine.stack.Count == 0)
                {
                    Finish(coroutine);
                    return;
                }
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.finished)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                Coroutine awaited = yielded as Coroutine;
                if (awaited != null && awaited.finished)
                {
                    continue;
                }
                AsyncOperation operation = yielded as AsyncOperation;
                if (operation != null && operation.isDone)
                {
                    continue;
                }
                coroutine.waitingOn = yielded;
                coroutine.yieldFrame = Time.frameCount;
                coroutine.yieldPhase = phase;
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (seconds != null)
                {
                    coroutine.resumeTime = Time.time + seconds.seconds;
                }
                return;
            }
        }

        static void Finish(Coroutine coroutine)
        {
            coroutine.finished = true;
            coroutine.stack.Clear();
            coroutine.waitingOn = null;
        }

        static bool Ready(Coroutine coroutine, ResumePoint point)
        {
            object waitingOn = coroutine.waitingOn;
            switch (point)
            {
                case ResumePoint.AfterFixedUpdate:
                    return waitingOn is WaitForFixedUpdate && coroutine.yieldPhase < phase;
                case ResumePoint.EndOfFrame:
                    return waitingOn is WaitForEndOfFrame && coroutine.yieldPhase < phase;
            }
            if (waitingOn is WaitForFixedUpdate || waitingOn is WaitForEndOfFrame)
            {
                return false;
            }
            if (waitingOn is WaitForSeconds)
            {
                return coroutine.yieldFrame < Time.frameCount && Time.time >= coroutine.resumeTime;
            }
            Coroutine awaited = waitingOn as Coroutine;
            if (awaited != null)
            {
                return awaited.finished;
            }
            AsyncOperation operation = waitingOn as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            return coroutine.yieldFrame < Time.frameCount;
        }

        internal static void Resume(ResumePoint point)
        {
            phase++;
            int count = running.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine coroutine = running[i];
                if (coroutine.finished)
                {
                    continue;
                }
                MonoBehaviour owner = coroutine.owner;
                if (owner.destroyed || !owner.gameObject.activeInHierarchy)
                {
                    Finish(coroutine);
                    continue;
                }
                if (Ready(coroutine, point))
                {
                    coroutine.waitingOn = null;
                    Step(coroutine);
                }
            }
            running.RemoveAll(c => c.finished);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in running)
            {
                if (coroutine.owner == owner && coroutine.routine == routine)
                {
                    Finish(coroutine);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine target)
        {
            if (target != null && target.owner == owner)
            {
                Finish(target);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine coroutine in running)
            {
                if (coroutine.owner == owner && coroutine.methodName == methodName)
                {
                    Finish(coroutine);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in running)
            {
                if (ReferenceEquals(coroutine.owner, owner))
                {
                    Finish(coroutine);
                }
            }
        }

        internal static void StopAll(GameObject gameObject)
        {
            foreach (Coroutine coroutine in running)
            {
                if (ReferenceEquals(coroutine.owner.gameObject, gameObject))
                {
                    Finish(coroutine);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine coroutine in running)
            {
                Finish(coroutine);
            }
            running.Clear();
            phase = 0;
        }
    }
}
