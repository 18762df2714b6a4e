/*
 * Stand-in for the framework's Svelto.SignalChain: a signal chain delivers a message to the
 * IChainListener components of a transform: Send to those on the transform itself, Broadcast to
 * those on it and on all its children (the active ones only, unless asked to include the
 * inactive ones). A bubble signal climbs from a transform to the nearest one (itself included)
 * holding a component of type T, and delivers there: Dispatch to that subtree, TargetedDispatch to
 * that transform only, DeepDispatch to the subtree including inactive objects. Dispatch with no
 * message sends the message type itself.
 */
using UnityEngine;

namespace Svelto.SignalChain
{
    public interface IChainListener
    {
        void Listen(object message);
    }

    /// <summary>Marks the component a BubbleSignal&lt;IChainRoot&gt; climbs to.</summary>
    public interface IChainRoot
    {
    }

    public class SignalChain
    {
        readonly Transform _root;

        public SignalChain(Transform root)
        {
            _root = root;
        }

        public void Send<T>(T message)
        {
            if (_root == null)
            {
                return;
            }

            Deliver(_root.GetComponents<MonoBehaviour>(), message);
        }

        public void Broadcast<T>(T message)
        {
            Broadcast(message, false);
        }

        public void Broadcast<T>(T message, bool includeInactive)
        {
            if (_root == null)
            {
                return;
            }

            Deliver(_root.GetComponentsInChildren<MonoBehaviour>(includeInactive), message);
        }

        static void Deliver(MonoBehaviour[] components, object message)
        {
            for (int i = 0; i < components.Length; i++)
            {
                IChainListener listener = components[i] as IChainListener;
                if (listener != null && components[i] != null)
                {
                    listener.Listen(message);
                }
            }
        }
    }

    public class BubbleSignal<T>
    {
        readonly Transform _origin;

        public BubbleSignal(Transform origin)
        {
            _origin = origin;
        }

        public void Dispatch<M>(M message)
        {
            Transform target = FindTarget();
            if (target != null)
            {
                new SignalChain(target).Broadcast(message);
            }
        }

        public void Dispatch<M>()
        {
            Dispatch(typeof(M));
        }

        public void TargetedDispatch<M>(M message)
        {
            Transform target = FindTarget();
            if (target != null)
            {
                new SignalChain(target).Send(message);
            }
        }

        public void DeepDispatch<M>(M message)
        {
            Transform target = FindTarget();
            if (target != null)
            {
                new SignalChain(target).Broadcast(message, true);
            }
        }

        Transform FindTarget()
        {
            for (Transform current = _origin; current != null; current = current.parent)
            {
                Component[] components = current.GetComponents<Component>();
                for (int i = 0; i < components.Length; i++)
                {
                    if (components[i] is T)
                    {
                        return current;
                    }
                }
            }

            Debug.LogWarning("Svelto.SignalChain: no " + typeof(T).Name + " above " + (_origin != null ? _origin.name : "a destroyed object"));

            return null;
        }
    }
}
