/*
 * The crosshairs on the HUD: each registers itself while it is shown; the range indicator shows
 * while any crosshair is up. They all spread as the local machine's weapons stray.
 */
using System.Collections.Generic;
using Svelto.Ticker;

internal sealed class CrosshairRegistry : ITickable
{
    readonly List<CrosshairView> _views = new List<CrosshairView>();
    bool _anyShown;

    public void Add(CrosshairView view)
    {
        _views.Add(view);
    }

    public void Remove(CrosshairView view)
    {
        _views.Remove(view);
    }

    /// <summary>
    /// How far the crosshairs spread for the weapons' inaccuracy.
    /// </summary>
    public void SetSpread(float accuracy)
    {
        foreach (CrosshairView view in _views)
        {
            view.SetSpread(accuracy);
        }
    }

    public bool IsAnyShown()
    {
        return _anyShown;
    }

    public void Tick(float deltaSec)
    {
        _anyShown = false;
        foreach (CrosshairView view in _views)
        {
            if (view.GetIsEnabled() && view.IsVisible())
            {
                _anyShown = true;
            }
        }
    }
}
