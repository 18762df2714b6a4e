using Svelto.ServiceLayer;

internal abstract class ActionEmitter<T0, T1> : SocialEventBase
{
    private System.Action<T0, T1> _callback;
    protected ActionEmitter() { }
    public void SetCallback(System.Action<T0, T1> callback)
    {
        _callback = callback;
    }
    protected void Emit(T0 first, T1 second)
    {
        _callback.Invoke(first, second);
    }
}
