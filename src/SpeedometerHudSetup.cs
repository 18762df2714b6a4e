/*
 * Speed monitor for a machine that has speedometer cubes: it samples with a count of 15 and an
 * interval of 2, and builds a HUD fed by this monitor. InitializeSpeedometer does nothing when the
 * rigidbody has no CubeSpeedometer among its children, so neither sampling nor the HUD is set up.
 */
using Svelto.Factories;
using Svelto.Ticker;
using UnityEngine;

internal sealed class SpeedometerHudSetup : SpeedMonitor
{
    protected override int GetSampleCount()
    {
        return 15;
    }

    protected override int GetSampleInterval()
    {
        return 2;
    }

    internal void InitializeSpeedometer(Rigidbody rigidbody, ITicker ticker, IGameObjectFactory factory, ButtonService2 buttonService)
    {
        CubeSpeedometer[] speedometers = rigidbody.GetComponentsInChildren<CubeSpeedometer>();
        if (speedometers.Length == 0)
            return;

        base.Initialize(rigidbody, ticker);
        BuildHud(factory, buttonService);
    }

    void BuildHud(IGameObjectFactory factory, ButtonService2 buttonService)
    {
        var go = factory.Build(StringResolver.ResolveString(85239037));
        SpeedometerHud speedometerHud = go.GetComponent<SpeedometerHud>();
        speedometerHud.SetSources(this, buttonService);
    }
}
