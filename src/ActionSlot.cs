using Svelto.ServiceLayer;

internal abstract class ActionSlot<T0> : PhotonEventHandlerBase, ICallbackListener<T0>, ICallbackHandler<T0>, IEntityView
{
    private System.Action<T0> _callback;

    protected ActionSlot() { }

    public void SetCallback(System.Action<T0> callback)
    {
        _callback = callback;
    }
    protected void Emit(T0 value)
    {
        _callback.Invoke(value);
    }
}
