/*
 * Thins the thrust of jets and the forces of aerofoils with height: below the flight ceiling
 * above the map's ground they act in full, over the last stretch below it they fade, and at the
 * ceiling they are gone. An aerofoil's ceiling is scaled by its overclock level.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class WobbleDriver
{
    const float CeilingAboveGround = 120f;
    const float FadeHeight = 20f;

    bool _groundKnown;
    float _groundHeight;

    [Inject]
    internal GroundHeight Ground { private get; set; }

    public Vector3 ModulatedForceByHeight(Vector3 force, float height)
    {
        return ScaleForce(force, height, 1f);
    }

    public Vector3 ScaleForce(Vector3 force, float height, float ceilingScale)
    {
        if (!_groundKnown)
        {
            _groundHeight = Ground != null ? Ground.GetGroundHeight() : 0f;
            _groundKnown = true;
        }
        float ceiling = _groundHeight + CeilingAboveGround * ceilingScale;
        return force * Mathf.Clamp01((ceiling - height) / FadeHeight);
    }
}
