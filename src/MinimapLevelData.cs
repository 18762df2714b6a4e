/*
 * Per-level minimap data. Once the container injects the presenter and notifier,
 * OnDependenciesInjected passes the corner transforms' world positions and the texture to the
 * presenter, then reports the corners to the layout notifier.
 */
using UnityEngine;
using Svelto.IoC;

public class MinimapLevelData : MonoBehaviour, ComponentBase2
{
    public Transform bottomRight;
    public Transform topLeft;
    public Texture minimapTexture;
    [Inject] internal MinimapPresenter MinimapRenderer { private get { return _minimapPresenter; } set { _minimapPresenter = value; } }
    [Inject] internal TransformChangedNotifier MinimapLayout { get { return _transformChangedNotifier; } set { _transformChangedNotifier = value; } }
    
    public void OnDependenciesInjected()
    {
        MinimapRenderer.SetWorldBounds(bottomRight.position, topLeft.position);
        MinimapRenderer.SetMapTexture(minimapTexture);
        MinimapLayout.NotifyTransformChanged(bottomRight, topLeft);
    }

    MinimapPresenter _minimapPresenter;
    TransformChangedNotifier _transformChangedNotifier;
}
