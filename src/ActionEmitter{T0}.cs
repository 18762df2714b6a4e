using Svelto.ServiceLayer;

internal abstract class ActionEmitter<T0> : SocialEventBase
{
    private System.Action<T0> _callback;
    protected ActionEmitter() { }
	public void SetCallback(System.Action<T0> callback)
    {
        _callback = callback;
    }
    protected void Emit(T0 value)
    {   
        _callback.Invoke(value);
    }
}
