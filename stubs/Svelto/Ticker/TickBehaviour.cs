/*
 * Stand-in for the framework's TickBehaviour (Svelto.Ticker): the component whose Update,
 * FixedUpdate and LateUpdate tick the objects added to it, in the order they were added. An
 * object added or removed while ticking takes effect from the next tick; what one throws is
 * logged and the others still tick.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Svelto.Ticker
{
    public class TickBehaviour : MonoBehaviour
    {
        readonly TickList<ITickable> _ticked = new TickList<ITickable>();
        readonly TickList<IPhysicallyTickable> _physicallyTicked = new TickList<IPhysicallyTickable>();
        readonly TickList<ILateTickable> _lateTicked = new TickList<ILateTickable>();
        readonly TickList<IIntervaledTickable> _intervaledTicked = new TickList<IIntervaledTickable>();
        readonly Dictionary<IIntervaledTickable, float> _nextIntervaledTick = new Dictionary<IIntervaledTickable, float>();

        public void AddTickable(ITickable tickable)
        {
            _ticked.Add(tickable);
        }

        public void RemoveTickable(ITickable tickable)
        {
            _ticked.Remove(tickable);
        }

        public void AddPhysicallyTickable(IPhysicallyTickable tickable)
        {
            _physicallyTicked.Add(tickable);
        }

        public void RemovePhysicallyTickable(IPhysicallyTickable tickable)
        {
            _physicallyTicked.Remove(tickable);
        }

        public void AddLateTickable(ILateTickable tickable)
        {
            _lateTicked.Add(tickable);
        }

        public void RemoveLateTickable(ILateTickable tickable)
        {
            _lateTicked.Remove(tickable);
        }

        public void AddIntervaledTickable(IIntervaledTickable tickable)
        {
            if (_intervaledTicked.Add(tickable))
            {
                _nextIntervaledTick[tickable] = Time.time + IntervalOf(tickable);
            }
        }

        public void RemoveIntervaledTickable(IIntervaledTickable tickable)
        {
            _intervaledTicked.Remove(tickable);
            _nextIntervaledTick.Remove(tickable);
        }

        void Update()
        {
            float deltaSec = Time.deltaTime;
            ITickable[] ticked = _ticked.Snapshot();
            for (int i = 0; i < ticked.Length; i++)
            {
                if (_ticked.Contains(ticked[i]))
                {
                    try
                    {
                        ticked[i].Tick(deltaSec);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            float now = Time.time;
            IIntervaledTickable[] intervaled = _intervaledTicked.Snapshot();
            for (int i = 0; i < intervaled.Length; i++)
            {
                IIntervaledTickable tickable = intervaled[i];
                float next;
                if (_nextIntervaledTick.TryGetValue(tickable, out next) && now >= next)
                {
                    _nextIntervaledTick[tickable] = now + IntervalOf(tickable);
                    try
                    {
                        tickable.IntervaledTick();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        void FixedUpdate()
        {
            float deltaSec = Time.fixedDeltaTime;
            IPhysicallyTickable[] ticked = _physicallyTicked.Snapshot();
            for (int i = 0; i < ticked.Length; i++)
            {
                if (_physicallyTicked.Contains(ticked[i]))
                {
                    try
                    {
                        ticked[i].PhysicsTick(deltaSec);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        void LateUpdate()
        {
            float deltaSec = Time.deltaTime;
            ILateTickable[] ticked = _lateTicked.Snapshot();
            for (int i = 0; i < ticked.Length; i++)
            {
                if (_lateTicked.Contains(ticked[i]))
                {
                    try
                    {
                        ticked[i].LateTick(deltaSec);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        static float IntervalOf(IIntervaledTickable tickable)
        {
            MethodInfo method = tickable.GetType().GetMethod("IntervaledTick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                IntervaledTickAttribute attribute = (IntervaledTickAttribute)Attribute.GetCustomAttribute(method, typeof(IntervaledTickAttribute), true);
                if (attribute != null)
                {
                    return attribute.intervalSeconds;
                }
            }

            return 0f;
        }

        sealed class TickList<T> where T : class
        {
            readonly List<T> _items = new List<T>();
            readonly HashSet<T> _members = new HashSet<T>(ReferenceEqualityComparer.Instance);
            T[] _snapshot = new T[0];
            bool _changed;

            public bool Add(T item)
            {
                if (item == null || _members.Add(item) == false)
                {
                    return false;
                }

                _items.Add(item);
                _changed = true;

                return true;
            }

            public void Remove(T item)
            {
                if (item != null && _members.Remove(item))
                {
                    _items.Remove(item);
                    _changed = true;
                }
            }

            public bool Contains(T item)
            {
                return _members.Contains(item);
            }

            public T[] Snapshot()
            {
                if (_changed)
                {
                    _snapshot = _items.ToArray();
                    _changed = false;
                }

                return _snapshot;
            }
        }
    }
}
