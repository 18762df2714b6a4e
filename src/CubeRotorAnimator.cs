/*
 * Animates every registered rotor of one machine on each tick. The wing ratio is eased toward the
 * target spin, and each rotor's spin speed is blended from that ratio. Each rotor pivot is tilted
 * toward the direction flags read from the shared RotorTickable, using the ship's current
 * rotation. A ground-effect transform is placed where raycasts from the rotor hit the surface, and
 * its particles fade with distance. Rotors marked hidden skip all of this, and their particles are
 * faded out once.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class CubeRotorAnimator : Svelto.Ticker.ITickable
{
    /// <summary>
    /// Source of the isMovingForward, isMovingBack, isMovingRight and isMovingLeft flags that drive
    /// the tilt.
    /// </summary>
    RotorTickable canRotor;
    Transform _machineBaseT;

    /// <summary>
    /// _wingRatio is the eased value that is actually used, and _wingTargetRatio is the value set
    /// by SetTargetSpin that it moves toward.
    /// </summary>
    float _wingRatio;
    float _wingTargetRatio;

    /// <summary>
    /// Rotors are added and removed from outside, and the order of the list is the order in which
    /// they are updated.
    /// </summary>
    List<Simulation.CubeRotor> _cubeRotors = new List<Simulation.CubeRotor>();

    // tells how fast we go to the actual ratio of the wings
    private float _smoothDampZero = 1f;

    /// <summary>
    /// Only the ship's Transform is kept, and it turns the local tilt axis into world space.
    /// </summary>
    public CubeRotorAnimator(RotorTickable canon, Rigidbody ship)
    {
        canRotor = canon;
        _machineBaseT = ship.GetComponent<Transform>();
    }

    private float wingAnimationRatio()
    {
        return _wingTargetRatio;
    }

    public void SetTargetSpin(float value)
    {
        _wingTargetRatio = value;
    }

    public void AddRotor(Simulation.CubeRotor r)
    {
        _cubeRotors.Add(r);
    }

    public void RemoveRotor(Simulation.CubeRotor r)
    {
        _cubeRotors.Remove(r);
    }

    public void Tick(float i)
    {
        // The ratio steps toward the target by at most _smoothDampZero*i and never overshoots.
        // From 0 toward 1 with i = 0.02 it reaches 0.02; with 0.01 left, Min picks 0.01, so it
        // lands exactly on the target.
        _wingRatio = _wingRatio + Mathf.Sign(wingAnimationRatio() - _wingRatio) * Mathf.Min(_smoothDampZero * i, Mathf.Abs(wingAnimationRatio() - _wingRatio));

        for (int index = 0; index < _cubeRotors.Count; index++)
        {
            Simulation.CubeRotor _CR = _cubeRotors[index];
            // Hidden rotors get no spin, tilt or ground effect, only the one-time fade of their
            // particles.
            if (_CR.isHidden == false)
            {
                UpdateRotation(_CR, i);
                UpdateTilt(_CR, i);
                UpdateGroundEffect(_CR);
            }
            else
            {
                hideEffectForFarAwaySystems(_CR);
            }
        }
    }

    void UpdateRotation(Simulation.CubeRotor _CR, float i)
    {
        if (_CR.spinningPivot != null)
        {
            // Linear blend of slow and fast rates weighted by the ratio. At a ratio of 0.25 the
            // speed is 0.75*slow + 0.25*fast, and Clamp01 keeps both weights within 0..1.
            float speed = Mathf.Clamp01(1f - _wingRatio) * _CR.graphics.rotateRatePerFrame + Mathf.Clamp01(_wingRatio) * _CR.graphics.rotateRateFastPerFrame;
            speed = speed * _CR.graphics.rotateRandomScale;

            // The speed is not scaled by the tick delta, so it is a rate in degrees per tick
            // around the pivot's local y axis.
            _CR.spinningPivot.Rotate(0f, speed, 0f);
        }
    }

    void UpdateTilt(Simulation.CubeRotor _CR, float i)
    {
        // Rotors placed so that they cannot tilt keep whatever rotation their tilt pivot already
        // has.
        if (_CR.tiltPivot != null && _CR.GetPlacement().canTilt)
        {
            Vector3 _tiltVector = Vector3.zero;

            // Forward and back add opposite axes, so pressing both cancels out to no tilt on that
            // axis.
            if (canRotor.isMovingForward)
            {
                _tiltVector = _tiltVector + Vector3.right;
            }
            if (canRotor.isMovingBack)
            {
                _tiltVector = _tiltVector + Vector3.left;
            }
            if (canRotor.isMovingRight)
            {
                // The same steering input tilts rotors on opposite sides around opposite axes.
                if (_CR.GetPlacement().onRightSide)
                {
                    _tiltVector = _tiltVector + Vector3.forward;
                }
                else
                {
                    _tiltVector = _tiltVector + Vector3.back;
                }
            }
            if (canRotor.isMovingLeft)
            {
                if (_CR.GetPlacement().onRightSide)
                {
                    _tiltVector = _tiltVector + Vector3.back;
                }
                else
                {
                    _tiltVector = _tiltVector + Vector3.forward;
                }
            }

            Vector3 tiltInWorldSpace = _machineBaseT.rotation * _tiltVector;
            // The target is a fixed tiltAmount around the world-space axis built from the input
            // flags.
            Quaternion target = Quaternion.AngleAxis(_CR.graphics.tiltAmount, tiltInWorldSpace);
            // RotateTowards limits each step to tiltRate*i degrees, so the tilt eases in and out
            // instead of snapping.
            _CR.graphics.currentTilt = Quaternion.RotateTowards(_CR.graphics.currentTilt, target, _CR.graphics.tiltRate * i);

            // The pivot is reset before the world-space rotation is applied, so the tilt is set
            // fresh each tick instead of adding up.
            _CR.tiltPivot.localRotation = Quaternion.identity;
            _CR.tiltPivot.Rotate(_CR.graphics.currentTilt.eulerAngles, Space.World);
        }
    }

    void UpdateGroundEffect(Simulation.CubeRotor _CR)
    {
        if (_CR.graphics.groundEffect != null)
        {
            RaycastHit hitUpwards, hitDownwards, bestHit;
            Vector3 pos = _CR.T.position;
            Vector3 dir = -_CR.T.up;
            float effectMaxDist = _CR.graphics.effectDistance;
            // hitUpwards holds the cast along the rotor's negative up axis and hitDownwards holds
            // the cast along its positive up axis. Both reach up to effectDistance and test
            // CollisionMask03.
            bool hasHitUpwards = Physics.Raycast(pos, dir, out hitUpwards, effectMaxDist, Layers.CollisionMask03);
            bool hasHitDownwards = Physics.Raycast(pos, dir * -1, out hitDownwards, effectMaxDist, Layers.CollisionMask03);
            bestHit = hitUpwards;

            if (hasHitUpwards || hasHitDownwards)
            { //check which side has been hit...one should be!
                if (hasHitUpwards != hasHitDownwards)
                {
                    if (hasHitUpwards)
                    {
                        bestHit = hitUpwards;
                    }
                    else
                    {
                        bestHit = hitDownwards;
                    }
                }
                else
                { // if both hit something, we need to keep only the closest
                    // When both casts hit, the nearer one wins, and a tie goes to hitUpwards.
                    if (hitUpwards.distance <= hitDownwards.distance)
                    {
                        bestHit = hitUpwards;
                    }
                    else
                    {
                        bestHit = hitDownwards;
                    }
                }

                // Clearing the flag re-arms the one-time fade in hideEffectForFarAwaySystems for
                // the next time nothing is hit.
                _CR.graphics.groundEffectHidden = false;
                Transform trans = _CR.graphics.groundEffect;
                trans.position = bestHit.point;
                // The effect's forward is turned into the surface, along the negative normal, and
                // effectRotation is then applied in its own space.
                trans.LookAt(trans.position - bestHit.normal);
                trans.Rotate(_CR.graphics.effectRotation, Space.Self);

                foreach (ParticleSystem p in _CR.graphics.particleSystems)
                {
                    if (p != null)
                    {
                        Color particleColorChange = p.startColor;
                        // Alpha falls linearly with distance. A hit at 0 gives 1, a hit at half of
                        // effectDistance gives 0.5, and a hit at full range gives 0.
                        particleColorChange.a = Mathf.Clamp01(1f - bestHit.distance / effectMaxDist);
                        p.startColor = particleColorChange;

                    }
                }
            }
            else
            {
                hideEffectForFarAwaySystems(_CR);
            }
        }
    }

    void hideEffectForFarAwaySystems(Simulation.CubeRotor _CR)
    {
        // The flag makes the fade run only once per hide, instead of rewriting the particle
        // colours every tick. Only the start colour's alpha is changed.
        if(!_CR.graphics.groundEffectHidden)
        {
            _CR.graphics.groundEffectHidden = true;
            foreach (ParticleSystem p in _CR.graphics.particleSystems)
            {
                if (p != null)
                {
                    //trying to hide the effect
                    Color particleColorChange = p.startColor;
                    particleColorChange.a = 0;
                    p.startColor = particleColorChange;

                }
            }
        }
    }
}
