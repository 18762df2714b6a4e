/// <summary>
/// Broadcasts a previous and a current transform to every subscribed listener.
/// </summary>
internal sealed class TransformChangedNotifier
{
  /// <summary>
  /// Starts as a no-op so NotifyTransformChanged can invoke it safely with no subscribers.
  /// </summary>
  private System.Action<UnityEngine.Transform, UnityEngine.Transform> _onTransformChanged = new System.Action<UnityEngine.Transform, UnityEngine.Transform>((UnityEngine.Transform previous, UnityEngine.Transform current) =>
  {
    return;
  });

  public TransformChangedNotifier()
  {
  }

  /// <summary>
  /// Synchronized takes the instance lock, so concurrent subscribes and unsubscribes cannot drop
  /// listeners. Notifying takes no lock.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void Subscribe(System.Action<UnityEngine.Transform, UnityEngine.Transform> listener)
  {
    _onTransformChanged += listener;
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void Unsubscribe(System.Action<UnityEngine.Transform, UnityEngine.Transform> listener)
  {
    _onTransformChanged -= listener;
  }

  public void NotifyTransformChanged(UnityEngine.Transform previous, UnityEngine.Transform current)
  {
    _onTransformChanged.Invoke(previous, current);
  }
}
