using Svelto.ServiceLayer;

internal abstract class ActionEmitter2<T0> : SocialEventBase
{
    private System.Action<T0> _callback;
    protected ActionEmitter2() { }
	public void SetCallback(System.Action<T0> callback)
    {
        _callback = callback;
    }
    protected void Emit(T0 value)
    {   
        _callback.Invoke(value);
    }
}
