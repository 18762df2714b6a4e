/*
 * Stand-in for the framework's Svelto.PeersLinker contracts: a peer that dispatches
 * notifications raises notify and names the notification types it sends with CanDispatch; a peer
 * that listens names the types it hears with CanListen and gives the command to run for each.
 */
using System;
using Svelto.Command;

namespace Svelto.PeersLinker
{
    public delegate void PeerNotification(object sender, params object[] values);

    public interface IPeer
    {
    }

    public interface IPeerDispatcher : IPeer
    {
        event PeerNotification notify;
    }

    public interface IPeerListener : IPeer
    {
        ICommand CommandExecutedOnNotification(Type notificationType);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class CanListenAttribute : Attribute
    {
        readonly Type _notificationType;

        public CanListenAttribute(Type notificationType)
        {
            _notificationType = notificationType;
        }

        public Type notificationType
        {
            get { return _notificationType; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class CanDispatchAttribute : Attribute
    {
        readonly Type _notificationType;

        public CanDispatchAttribute(Type notificationType)
        {
            _notificationType = notificationType;
        }

        public Type notificationType
        {
            get { return _notificationType; }
        }
    }
}
