/*
 * Stand-in for the framework's Svelto.Ticker contracts: objects ticked every frame, every
 * physics step, after every frame, or at an interval (set with IntervaledTickAttribute on
 * IntervaledTick, every frame without it), and the ticker that takes them.
 */
using System;

namespace Svelto.Ticker
{
    public interface ITickableBase
    {
    }

    public interface ITickable : ITickableBase
    {
        void Tick(float deltaSec);
    }

    public interface IPhysicallyTickable : ITickableBase
    {
        void PhysicsTick(float deltaSec);
    }

    public interface ILateTickable : ITickableBase
    {
        void LateTick(float deltaSec);
    }

    public interface IIntervaledTickable : ITickableBase
    {
        void IntervaledTick();
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class IntervaledTickAttribute : Attribute
    {
        readonly float _intervalSeconds;

        public IntervaledTickAttribute(float intervalSeconds)
        {
            _intervalSeconds = intervalSeconds;
        }

        public float intervalSeconds
        {
            get { return _intervalSeconds; }
        }
    }

    public interface ITicker
    {
        void Add(ITickableBase tickable);
    }
}
