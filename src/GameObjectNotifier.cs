/// <summary>
/// Multicasts a GameObject to registered handlers. The constructor seeds the delegate with one
/// shared static no-op, so Notify needs no null check.
/// </summary>
internal sealed class GameObjectNotifier
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddHandler(System.Action<UnityEngine.GameObject> value) { handlers += value; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveHandler(System.Action<UnityEngine.GameObject> value) { handlers -= value; }

    /// <summary>
    /// Handlers run in subscription order; an exception in one handler stops the handlers after it.
    /// </summary>
    public void Notify(UnityEngine.GameObject gameObject)
    {
        handlers(gameObject);
    }

    private System.Action<UnityEngine.GameObject> handlers;
    static System.Action<UnityEngine.GameObject> emptyHandler;
    static void DoNothing(UnityEngine.GameObject gameObject) { }
    public GameObjectNotifier() { if(emptyHandler == null) emptyHandler = DoNothing; handlers = emptyHandler; }
}
