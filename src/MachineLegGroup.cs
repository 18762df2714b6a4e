/*
 * The legs of one machine: each step the legs whose feet found the ground push the machine's body
 * up towards their ideal height, damped by its upward speed.
 */
using System.Collections.Generic;
using Simulation;
using UnityEngine;

internal sealed class MachineLegGroup
{
    readonly Rigidbody _body;
    readonly List<CubeLeg> _legs = new List<CubeLeg>();
    readonly Dictionary<CubeLeg, CubeLegMovementBlend> _blends = new Dictionary<CubeLeg, CubeLegMovementBlend>();

    public MachineLegGroup(GameObject machine)
    {
        _body = machine.GetComponent<Rigidbody>();
    }

    public void AddLeg(CubeLeg leg)
    {
        _legs.Add(leg);
        _blends[leg] = new CubeLegMovementBlend(leg);
    }

    public void RemoveLeg(CubeLeg leg)
    {
        _legs.Remove(leg);
        _blends.Remove(leg);
    }

    public void ApplyLegForces(float deltaTime)
    {
        if (_body == null)
        {
            return;
        }
        for (int i = 0; i < _legs.Count; i++)
        {
            CubeLeg leg = _legs[i];
            if (leg.IsDetached() || !leg.GetFootState().foundGround)
            {
                continue;
            }
            CubeLegMovementBlend blend = _blends[leg];
            float height = Vector3.Dot(leg.GetLegBasePosition() - leg.GetFootState().target, leg.GetUp());
            float push = Mathf.Clamp01((blend.GetIdealHeight() - height) / Mathf.Max(blend.GetIdealHeightRange(), 0.01f));
            float upSpeed = Vector3.Dot(_body.velocity, leg.GetUp());
            Vector3 force = leg.GetUp() * (push * blend.GetMaxUpwardsForce() - upSpeed * blend.GetUpwardsDampingForce()) / _legs.Count;
            _body.AddForceAtPosition(force, leg.GetLegBasePosition());
        }
    }
}
