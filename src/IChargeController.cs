/*
 * The charge of the local machine's alignment rectifier cubes: pulsing starts it and activates
 * the cubes, letting go or running out of pulse time ends it and deactivates them. The input
 * sender reads once per send whether a charge was started and clears it.
 */
using System.Collections.Generic;
using Svelto.Ticker;

internal sealed class IChargeController : ITickable
{
    readonly List<CubeHAR> _rectifiers = new List<CubeHAR>();
    bool _charging;
    bool _chargeRequested;

    public void AddInstanceOfHARRegisterMap(CubeHAR rectifier)
    {
        _rectifiers.Add(rectifier);
    }

    public void RemoveInstanceOfHARRegisterMap(CubeHAR rectifier)
    {
        _rectifiers.Remove(rectifier);
    }

    public void HAR_On()
    {
        _charging = true;
        _chargeRequested = true;
        foreach (CubeHAR rectifier in _rectifiers)
        {
            rectifier.StartCharge();
            rectifier.Activate();
        }
    }

    public void HAR_Off(bool released)
    {
        _charging = false;
        foreach (CubeHAR rectifier in _rectifiers)
        {
            rectifier.Deactivate();
        }
    }

    /// <summary>
    /// Whether a charge was started since the last clear.
    /// </summary>
    public bool IsChargeRequested()
    {
        return _chargeRequested;
    }

    public void ClearChargeRequest()
    {
        _chargeRequested = _charging;
    }

    public void Tick(float deltaSec)
    {
        if (_rectifiers.Count == 0)
        {
            _charging = false;
        }
    }
}
