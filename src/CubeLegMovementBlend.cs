/// <summary>
/// Blends a leg's light and heavy movement settings, weighted by where the attached tracker's Speed
/// falls between the light and heavy leg mass bounds. Every getter goes through the same
/// interpolation and reads Speed afresh on each call. Force getters also scale the blended value by
/// Speed, and jump height is scaled by the blend weight. The constructor captures both settings
/// sets and the mass bounds from the leg and starts the blend weight at 1.
/// </summary>
internal sealed class CubeLegMovementBlend
{
    CubeFaceTracker rigidbodyModifiers;
    Simulation.LegMovementData lightLegMovement;
    Simulation.LegMovementData heavyLegMovement;
    float lightLegMass;
    float heavyLegMass;
    float multiplier;

    public CubeLegMovementBlend(Simulation.CubeLeg cubeLeg)
    {
        this.rigidbodyModifiers = cubeLeg.GetAttachedModelData();
        this.lightLegMovement = cubeLeg.lightLegMovement;
        this.heavyLegMovement = cubeLeg.heavyLegMovement;
        this.lightLegMass = cubeLeg.lightLegMass;
        this.heavyLegMass = cubeLeg.heavyLegMass;

        this.SetBlendWeight(1f);
    }

    float GetRigidbodyMultiplierVariable(float light, float heavy)
    {
        // Mathf.InverseLerp clamps to 0..1: with bounds 100 and 300, Speed 200 gives 0.5, Speed 50
        // gives 0 and Speed 400 gives 1; equal bounds give 0.
        float lerp = UnityEngine.Mathf.InverseLerp(this.lightLegMass, this.heavyLegMass, this.rigidbodyModifiers.Speed);

        // Linear blend: at 0.5, light 2 and heavy 4 give 3; at 0 the light value comes back
        // unchanged.
        return (1 - lerp) * light + lerp * heavy;
    }

    /// <summary>
    /// Moves only the lower interpolation bound; the upper bound stays as captured from the leg.
    /// </summary>
    public void SetLightMass(float amt)
    {
        this.lightLegMass = amt;
    }

    public float GetBlendWeight()
    {
        return this.multiplier;
    }

    /// <summary>
    /// Only GetJumpHeight reads this weight, so 0 makes jump height zero and leaves every other
    /// value as it was.
    /// </summary>
    public void SetBlendWeight(float amt)
    {
        this.multiplier = amt;
    }

    public float GetIdealHeight()
    {
        return this.GetRigidbodyMultiplierVariable(this.lightLegMovement.idealHeight, this.heavyLegMovement.idealHeight);
    }

    public float GetIdealCrouchingHeight()
    {
        return this.GetRigidbodyMultiplierVariable(this.lightLegMovement.idealCrouchingHeight, this.heavyLegMovement.idealCrouchingHeight);
    }

    public float GetIdealHeightRange()
    {
        return this.GetRigidbodyMultiplierVariable(this.lightLegMovement.idealHeightRange, this.heavyLegMovement.idealHeightRange);
    }

    public float GetJumpHeight()
    {
        return this.GetRigidbodyMultiplierVariable(this.lightLegMovement.jumpHeight, this.heavyLegMovement.jumpHeight) * this.GetBlendWeight();
    }

    public float GetMaxUpwardsForce()
    {
        // Forces depend on Speed twice, once through the interpolation position and once as a
        // direct factor: with light 10, heavy 20 and bounds 100..300, Speed 200 gives 15 × 200 =
        // 3000.
        return this.rigidbodyModifiers.Speed * this.GetRigidbodyMultiplierVariable(this.lightLegMovement.maxUpwardsForce, this.heavyLegMovement.maxUpwardsForce);
    }

    public float GetMaxLateralForce()
    {
        return this.rigidbodyModifiers.Speed * this.GetRigidbodyMultiplierVariable(this.lightLegMovement.maxLateralForce, this.heavyLegMovement.maxLateralForce);
    }

    public float GetMaxTurningForce()
    {
        return this.rigidbodyModifiers.Speed * this.GetRigidbodyMultiplierVariable(this.lightLegMovement.maxTurningForce, this.heavyLegMovement.maxTurningForce);
    }

    public float GetMaxDampingForce()
    {
        return this.rigidbodyModifiers.Speed * this.GetRigidbodyMultiplierVariable(this.lightLegMovement.maxDampingForce, this.heavyLegMovement.maxDampingForce);
    }

    public float GetMaxStoppedForce()
    {
        return this.rigidbodyModifiers.Speed * this.GetRigidbodyMultiplierVariable(this.lightLegMovement.maxStoppedForce, this.heavyLegMovement.maxStoppedForce);
    }

    public float GetMovingTooFastForce()
    {
        return this.rigidbodyModifiers.Speed * this.GetRigidbodyMultiplierVariable(this.lightLegMovement.movingTooFastForce, this.heavyLegMovement.movingTooFastForce);
    }

    public float GetUpwardsDampingForce()
    {
        return this.rigidbodyModifiers.Speed * this.GetRigidbodyMultiplierVariable(this.lightLegMovement.upwardsDampingForce, this.heavyLegMovement.upwardsDampingForce);
    }

    public float GetLateralDampForce()
    {
        return this.rigidbodyModifiers.Speed * this.GetRigidbodyMultiplierVariable(this.lightLegMovement.lateralDampForce, this.heavyLegMovement.lateralDampForce);
    }

    public float GetSwaggerForce()
    {
        return this.rigidbodyModifiers.Speed * this.GetRigidbodyMultiplierVariable(this.lightLegMovement.swaggerForce, this.heavyLegMovement.swaggerForce);
    }

    public float GetMaxLateralSpeed()
    {
        // Speed limits, like the heights, are only interpolated and not multiplied by Speed.
        return this.GetRigidbodyMultiplierVariable(this.lightLegMovement.maxLateralSpeed, this.heavyLegMovement.maxLateralSpeed);
    }

    public float GetMaxWorkingSpeed()
    {
        return this.GetRigidbodyMultiplierVariable(this.lightLegMovement.maxWorkingSpeed, this.heavyLegMovement.maxWorkingSpeed);
    }
}
