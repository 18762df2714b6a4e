/*
 * A one-shot request/reply helper: With stores the message, and Then saves the callback and raises
 * OnRequest with that message. A handler answers through Return, which invokes the saved callback.
 */
using System;

public class Request<T, R>
{
    private T message;
    private Action<R> callback = null;
    
    public event Action<T> OnRequest;
    
    public Request<T, R> With(T request)
    {
        this.message = request;
        
        return this;
    }
    
    public void Then(Action<R> callback)
    {
        this.callback = callback;
        this.OnRequest(this.message);
    }
    
    public void Return(R response)
    {
        callback(response);
    }
}
