/*
 * Pools the aerofoil cubes registered on one rigidbody and, on every physics tick, sets that
 * body's angular drag from its speed. Register takes the rigidbody and its base angular drag from
 * the first aerofoil and passes the current functionals flag to every aerofoil it adds.
 * Recalculate rebuilds the averaged drag settings, each aerofoil's centre-of-mass shares and the
 * vertical and horizontal carrying masses. The countdown in UpdateRecalculateTimer runs
 * Recalculate about once per second of summed tick time. PhysicsTick then blends from the base
 * drag toward the averaged maximum drag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Svelto.Ticker;

internal sealed class AerofoilController : CubeHoverBladeBase, Svelto.ES.Legacy.IComponent, Svelto.Ticker.IPhysicallyTickable
{
    /// <summary>
    /// A set, so registering the same aerofoil twice keeps one entry; the count of entries divides
    /// every average in Recalculate and feeds the ratio in PhysicsTick.
    /// </summary>
    private HashSet<CubeAerofoil> _aerofoils = new HashSet <CubeAerofoil> ();
    /// <summary>
    /// Set only by the first Register call; Unregister never clears it, and later registrations do
    /// not replace it.
    /// </summary>
    private Rigidbody _rigidbody;
    private float _baseAngularDrag;
    private float _maxAngularDrag;
    private float _optimumVelocity;
    private float _invOptimumVelocity;
    /// <summary>
    /// Starts non-zero so PhysicsTick can divide by it before the first Recalculate; Recalculate
    /// replaces it with the per-aerofoil average.
    /// </summary>
    private float _aerofoilsForMaxAngularDrag = 1;
    private bool _functionalsEnabled = true;
    /// <summary>
    /// Starts at 0, so the very first PhysicsTick triggers a Recalculate before any drag is
    /// applied.
    /// </summary>
    private float _recalculateTimer;
    private float _verticalCarryingMass;
    private float _horizontalCarryingMass;

    public float GetVerticalCarryingMass ()
    {
        return _verticalCarryingMass;
    }

    public void SetVerticalCarryingMass(float mass)
    {
        _verticalCarryingMass = mass;
    }

    public float GetHorizontalCarryingMass ()
    {
        return _horizontalCarryingMass;
    }

    public void SetHorizontalCarryingMass (float mass)
    {
        _horizontalCarryingMass = mass;
    }

    public void AlignmentRectifierStarted()
    {
        _functionalsEnabled = false;
        UpdateFunctionalsEnabled();
    }

    public void AlignmentRectifierEnded()
    {
        _functionalsEnabled = true;
        UpdateFunctionalsEnabled();
    }

    public void Register(CubeAerofoil aerofoil)
    {
        // Only the first aerofoil supplies the body; the base drag is stored as an absolute value,
        // so a negative drag cannot pull the computed drag below zero.
        if (_rigidbody == null)
        {
            _rigidbody = aerofoil.Body;
            _baseAngularDrag = Mathf.Abs(_rigidbody.angularDrag);
        }
        _aerofoils.Add(aerofoil);
        // An aerofoil added while an alignment rectifier is running starts disabled, matching the
        // ones already registered.
        aerofoil.SetFunctionalsEnabled(_functionalsEnabled);
    }

    public void Unregister(CubeAerofoil aerofoil)
    {
        // Removal takes effect on the drag values only at the next Recalculate.
        _aerofoils.Remove(aerofoil);
    }

    private void UpdateFunctionalsEnabled ()
    {
        foreach (CubeAerofoil caerofoil in _aerofoils)
        {
            caerofoil.SetFunctionalsEnabled(_functionalsEnabled);
        }
    }

    private void Recalculate ()
    {
        // Nothing has registered yet, so there is no body to read or centre of mass to measure
        // against.
        if (_rigidbody == null)
        {
            return;
        }

        float totalFlatDistanceToCOM = 0;

        float totalInvCOMRatio = 0;

        // All totals are reset here and rebuilt from the current set, so aerofoils that were
        // removed stop contributing.
        SetVerticalCarryingMass (0f);
        SetHorizontalCarryingMass (0f);

        _maxAngularDrag = 0f;
        _optimumVelocity = 0f;
        _invOptimumVelocity = 0f;

        _aerofoilsForMaxAngularDrag = 0;

        // Group sizes go to the diminishing-returns curves, so each wing's lift depends on how
        // many wings there are, and likewise for the other aerofoils.
        int liftingAerofoils = 0, descendingAerofoils = 0;
        
        foreach (CubeAerofoil caerofoil in _aerofoils)
        {
            totalFlatDistanceToCOM += caerofoil.FlatDistanceToCOM();

            if (caerofoil.iAmAWing)
            {
                ++liftingAerofoils;
            }
            else
            {
                ++descendingAerofoils;
            }

            _maxAngularDrag += caerofoil.angularDragMax;
            _optimumVelocity += caerofoil.optimumVelocity;

            _aerofoilsForMaxAngularDrag += caerofoil.numAerofoilsForMaxAngularDrag;
        }



        float invTotalFlatDistanceToCOM = 1f / totalFlatDistanceToCOM;

        foreach (CubeAerofoil caerofoil in _aerofoils)
        {
            // Example with flat distances 1, 1 and 2: the total is 4, COMRatio is 0.25, 0.25 and
            // 0.5, and invCOMRatio is 0.75, 0.75 and 0.5, summing to 2.
            caerofoil.COMRatio = caerofoil.FlatDistanceToCOM() * invTotalFlatDistanceToCOM;

            caerofoil.invCOMRatio = 1 - caerofoil.COMRatio;

            totalInvCOMRatio += caerofoil.invCOMRatio;

            if (caerofoil.iAmAWing)
            {
                SetVerticalCarryingMass(GetVerticalCarryingMass() + caerofoil.maxCarryingMass * caerofoil.verticalDiminishingReturns.CalculateDiminishingReturnsScale(liftingAerofoils));
            }
            else
            {
                SetHorizontalCarryingMass(GetHorizontalCarryingMass() + caerofoil.maxCarryingMass * caerofoil.horizontalCarryingMassScale * caerofoil.horizontalDiminishingReturns.CalculateDiminishingReturnsScale(descendingAerofoils));
            }
        }

        float invTotalInvCOMRatio = 1f / totalInvCOMRatio;

        foreach (CubeAerofoil caerofoil in _aerofoils)
        {
            // Scales the inverse ratios so they sum to 1; the example above becomes 0.375, 0.375
            // and 0.25. With a single aerofoil the inverse ratio is 0, so the fallback gives it
            // 1/1 = 1.
            caerofoil.invCOMRatio = totalInvCOMRatio > 0f ? caerofoil.invCOMRatio * invTotalInvCOMRatio : 1f / _aerofoils.Count;
        }

        // With no aerofoils, the fields keep the zeros set above, so PhysicsTick gets a ratio of 0
        // and leaves the drag at its base value.
        if (_aerofoils.Count > 0)
        {
            _maxAngularDrag /= (_aerofoils.Count);
            _optimumVelocity /= (_aerofoils.Count);
            _invOptimumVelocity = 1f / _optimumVelocity;

            // This field is a float, so the average keeps its fraction, for example 7 over 2 gives
            // 3.5.
            _aerofoilsForMaxAngularDrag /= (_aerofoils.Count);
        }
    }

    public void PhysicsTick(float t)
    {
        // The timer is advanced first, so a due Recalculate updates the averages before this
        // tick's drag is computed.
        UpdateRecalculateTimer(t);

        if (_rigidbody != null)
        {
            float aerofoilRatioApplied;
            if (_aerofoilsForMaxAngularDrag > 0)
            {
                // Example: 3 aerofoils against an average of 6 gives 0.5 of the extra drag; 8
                // aerofoils clamp to 1.
                aerofoilRatioApplied = Mathf.Clamp01(_aerofoils.Count / _aerofoilsForMaxAngularDrag);
            }
            else 
            {
                aerofoilRatioApplied = 0;
            }

            // Taking the larger value keeps the extra drag from going negative when the averaged
            // maximum is below the base drag.
            float localMaxAngularDrag = Mathf.Max(_maxAngularDrag, _baseAngularDrag);
            float aerofoilRatioLerp = (localMaxAngularDrag - _baseAngularDrag) * aerofoilRatioApplied;

            // Example: base 1, maximum 5, ratio 0.5 and optimum 20 give a lerp of 2. At speed 10
            // the drag is 1 + (10/20)*2 = 2. Any speed of 20 or more is capped and gives 3.
            _rigidbody.angularDrag = _baseAngularDrag + _invOptimumVelocity * Mathf.Min(_rigidbody.velocity.magnitude, _optimumVelocity) * aerofoilRatioLerp;
        }

        
    }

    private void UpdateRecalculateTimer (float t)
    {
        _recalculateTimer = _recalculateTimer - 1 * t;
        if (_recalculateTimer <= 0)
        {
            Recalculate();
            // Resets to a full second rather than adding to the overshoot, so time past zero is
            // dropped.
            _recalculateTimer = 1;
        }
    }
}
