/*
 * An electroplate part: a shield that takes shieldStrength of damage and recharges rechargeTime
 * seconds after it is used up. Overclock levels scale both from the part's own values.
 */
using UnityEngine;

public sealed class ElectroplateCube : MonoBehaviour, ILevelUpReceiver
{
    public float rechargeTime = 10f;
    public float shieldStrength = 100f;

    float _baseRechargeTime;
    float _baseShieldStrength;

    void Awake()
    {
        _baseRechargeTime = rechargeTime;
        _baseShieldStrength = shieldStrength;
    }

    void ILevelUpReceiver.LevelUp(OverclockerLevelData levelData)
    {
        rechargeTime = _baseRechargeTime * levelData.electroplateRechargeTime;
        shieldStrength = _baseShieldStrength * levelData.electroplateShield;
    }
}
