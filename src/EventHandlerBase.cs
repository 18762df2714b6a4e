/*
 * A handler of one Photon event code whose events carry a T: the dispatcher finds it by EventCode
 * (the code GetEventCode gives), HandleEvent reads the event, and Notify hands the value to the
 * callback set with SetCallback, if any. IDataContainer, IPhotonEventListener, IMessageSink and
 * IGameEntity mark the kinds of such handlers; the code asks nothing more of them.
 */
using System;

internal abstract class EventHandlerBase<T> : PhotonEventHandlerBase, ICallbackListener<T>
{
    Action<T> _callback;

    public abstract int GetEventCode();

    public override int EventCode()
    {
        return GetEventCode();
    }

    public void SetCallback(Action<T> callback)
    {
        _callback = callback;
    }

    protected void Notify(T value)
    {
        if (_callback != null)
        {
            _callback(value);
        }
    }
}

internal interface IDataContainer<T>
{
}

internal interface IPhotonEventListener
{
}

internal interface IMessageSink
{
}

internal interface IGameEntity
{
}
