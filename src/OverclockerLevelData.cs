/*
 * Holds one level's set of weapon, movement and other part values, along with the clock cycles
 * required for that level. Every property has a private setter, and only the two constructors
 * assign them, so an instance never changes after it is built. The first constructor takes each
 * value by position. The second copies all values from an existing instance, giving a separate
 * object with the same contents.
 */
using UnityEngine;
using Svelto;

public class OverclockerLevelData
{
    /// <summary>
    /// This is unsigned, so it can't be negative. The other values are floats that the constructor
    /// stores without checks, including negative or NaN values.
    /// </summary>
    public uint clockCyclesRequired {get; private set;}

    /// <summary>
    /// Near and far damage are two independent values; nothing here orders or relates them.
    /// </summary>
    public float smgNearDamage {get; private set;}

    public float smgFarDamage {get; private set;}

    public float plasmaFireRate {get; private set;}

    public float plasmaBlastRadius {get; private set;}

    public float plasmaDamage {get; private set;}

    public float railgunAccuracyRecovery {get; private set;}

    public float railgunAccuracyDecayTime {get; private set;}

    public float railgunDamage {get; private set;}

    public float railFireDelay {get; private set;}

    public float teslaDamage {get; private set;}

    public float nanoHealPower {get; private set;}

    public float nanoDamagePower {get; private set;}

    public float nanoRange {get; private set;}

    /// <summary>
    /// Each movement part's top speed is stored on its own; nothing here compares or scales them.
    /// </summary>
    public float wheelTopSpeed {get; private set;}

    public float caterpillarTrackTopSpeed {get; private set;}

    public float hoverbladeTopSpeed {get; private set;}

    public float thrusterTopSpeed {get; private set;}

    public float rotorTopSpeed {get; private set;}

    public float legCarryingMass {get; private set;}

    public float legJumpHeight {get; private set;}

    public float electroplateRechargeTime {get; private set;}

    public float electroplateShield {get; private set;}

    public float radarRange {get; private set;}

    public float radarPower {get; private set;}

    public float jammerPower {get; private set;}

    public float receiverRange {get; private set;}

    public float respawnCooldown {get; private set;}

    public float aerofoilTopSpeed {get; private set;}

    public float aerofoilMaxCeiling {get; private set;}

    /// <summary>
    /// Arguments are stored in parameter order. All but the first are float, so swapping two of
    /// them still compiles and silently stores values under the wrong properties, for example
    /// passing railFireDelay where railgunDamage belongs.
    /// </summary>
    public OverclockerLevelData(uint _clockCyclesRequired, float _smgNearDamage, float _smgFarDamage, float _plasmaFireRate, float _plasmaBlastRadius, float _plasmaDamage, float _railgunAccuracyRecovery, float _railgunAccuracyDecayTime, float _railgunDamage, float _railFireDelay, float _teslaDamage, float _nanoHealPower, float _nanoDamagePower, float _nanoRange, float _wheelTopSpeed, float _caterpillarTrackTopSpeed, float _hoverbladeTopSpeed, float _thrusterTopSpeed, float _rotorTopSpeed, float _legCarryingMass, float _legJumpHeight, float _electroplateRechargeTime, float _electroplateShield, float _radarRange, float _radarPower, float _jammerPower, float _receiverRange, float _respawnCooldown, float _aerofoilTopSpeed, float _aerofoilMaxCeiling)
    {
        clockCyclesRequired = _clockCyclesRequired;
        smgNearDamage = _smgNearDamage;
        smgFarDamage = _smgFarDamage;
        plasmaFireRate = _plasmaFireRate;
        plasmaBlastRadius = _plasmaBlastRadius;
        plasmaDamage = _plasmaDamage;
        railgunAccuracyRecovery = _railgunAccuracyRecovery;
        railgunAccuracyDecayTime = _railgunAccuracyDecayTime;
        railgunDamage = _railgunDamage;
        railFireDelay = _railFireDelay;
        teslaDamage = _teslaDamage;
        nanoHealPower = _nanoHealPower;
        nanoDamagePower = _nanoDamagePower;
        nanoRange = _nanoRange;
        wheelTopSpeed = _wheelTopSpeed;
        caterpillarTrackTopSpeed = _caterpillarTrackTopSpeed;
        hoverbladeTopSpeed = _hoverbladeTopSpeed;
        thrusterTopSpeed = _thrusterTopSpeed;
        rotorTopSpeed = _rotorTopSpeed;
        legCarryingMass = _legCarryingMass;
        legJumpHeight = _legJumpHeight;
        electroplateRechargeTime = _electroplateRechargeTime;
        electroplateShield = _electroplateShield;
        radarRange = _radarRange;
        radarPower = _radarPower;
        jammerPower = _jammerPower;
        receiverRange = _receiverRange;
        respawnCooldown = _respawnCooldown;
        aerofoilTopSpeed = _aerofoilTopSpeed;
        // All thirty properties are assigned above, so none keeps its default of zero.
        aerofoilMaxCeiling = _aerofoilMaxCeiling;
    }

    /// <summary>
    /// Copies every property one by one. All of them are value types, so the new instance shares no
    /// state with the source. A null argument throws NullReferenceException on the first read. A
    /// property added to the class must be copied here too, or the copy leaves it at its default.
    /// </summary>
    public OverclockerLevelData(OverclockerLevelData overclockerLevelData)
    {
        clockCyclesRequired = overclockerLevelData.clockCyclesRequired;
        smgNearDamage = overclockerLevelData.smgNearDamage;
        smgFarDamage = overclockerLevelData.smgFarDamage;
        plasmaFireRate = overclockerLevelData.plasmaFireRate;
        plasmaBlastRadius = overclockerLevelData.plasmaBlastRadius;
        plasmaDamage = overclockerLevelData.plasmaDamage;
        railgunAccuracyRecovery = overclockerLevelData.railgunAccuracyRecovery;
        railgunAccuracyDecayTime = overclockerLevelData.railgunAccuracyDecayTime;
        railgunDamage = overclockerLevelData.railgunDamage;
        railFireDelay = overclockerLevelData.railFireDelay;
        teslaDamage = overclockerLevelData.teslaDamage;
        nanoHealPower = overclockerLevelData.nanoHealPower;
        nanoDamagePower = overclockerLevelData.nanoDamagePower;
        nanoRange = overclockerLevelData.nanoRange;
        wheelTopSpeed = overclockerLevelData.wheelTopSpeed;
        caterpillarTrackTopSpeed = overclockerLevelData.caterpillarTrackTopSpeed;
        hoverbladeTopSpeed = overclockerLevelData.hoverbladeTopSpeed;
        thrusterTopSpeed = overclockerLevelData.thrusterTopSpeed;
        rotorTopSpeed = overclockerLevelData.rotorTopSpeed;
        legCarryingMass = overclockerLevelData.legCarryingMass;
        legJumpHeight = overclockerLevelData.legJumpHeight;
        electroplateRechargeTime = overclockerLevelData.electroplateRechargeTime;
        electroplateShield = overclockerLevelData.electroplateShield;
        radarRange = overclockerLevelData.radarRange;
        radarPower = overclockerLevelData.radarPower;
        jammerPower = overclockerLevelData.jammerPower;
        receiverRange = overclockerLevelData.receiverRange;
        respawnCooldown = overclockerLevelData.respawnCooldown;
        aerofoilTopSpeed = overclockerLevelData.aerofoilTopSpeed;
        // The copied properties match the first constructor's assignments one for one.
        aerofoilMaxCeiling = overclockerLevelData.aerofoilMaxCeiling;
    }
}
