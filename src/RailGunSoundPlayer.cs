/*
 * Posts rail gun audio events to the Fabric EventManager on the weapon barrel object. It plays the
 * charge loop with its pitch rising as the charge grows, the charge-complete cue and the shot, and
 * stops the fully charged sound. ApplySettings replaces the default event names and pitch change,
 * but not the shot event.
 */
using Fabric;
using UnityEngine;

internal sealed class RailGunSoundPlayer
{
    private string _chargeSound = "sfx_sniper_charge";
    private string _fullyChargedSound = "sfx_sniper_charged";
    private string _chargeCompleteSound = "sfx_sniper_chargecomplete";
    private float _pitchChange = 0.15f;
    private string _shotSound = "VehiclesBank";

    public void ApplySettings(RailGunAudioSettings railGunAudioSettings)
    {
        _chargeSound = railGunAudioSettings.chargeSound;
        _fullyChargedSound = railGunAudioSettings.fullyChargedSound;
        _chargeCompleteSound = railGunAudioSettings.chargeCompleteSound;
        _pitchChange = railGunAudioSettings.pitchChange;
    }
    
    public void StartCharging(GameObject weaponBarrel)
    {
        EventManager.Instance.PostEvent(_chargeSound, EventAction.PlaySound, null, weaponBarrel);
        EventManager.Instance.PostEvent(_chargeSound, EventAction.SetVolume, 1.0f, weaponBarrel);
    }

    public void UpdateChargePitch(float normalizedTime, GameObject weaponBarrel)
    {
        // Example: with the default 0.15, normalizedTime 0.5 gives pitch 1.075 and 1 gives 1.15.
        float pitchParameter = 1 + normalizedTime*_pitchChange;
        EventManager.Instance.PostEvent(_chargeSound, EventAction.SetPitch, pitchParameter, weaponBarrel);
    }

    public void PlayChargeComplete(GameObject weaponBarrel)
    {
        EventManager.Instance.PostEvent(_chargeCompleteSound, EventAction.PlaySound, null, weaponBarrel);
    }
    
    public void StopCharging(GameObject weaponBarrel)
    {
        EventManager.Instance.PostEvent(_chargeSound, EventAction.StopSound, null, weaponBarrel);
        // Stopping the charge also plays the charge-complete cue.
        EventManager.Instance.PostEvent(_chargeCompleteSound, EventAction.PlaySound, null, weaponBarrel);
    }

    public void StopFullyCharged(GameObject weaponBarrel)
    {
        EventManager.Instance.PostEvent(_fullyChargedSound, EventAction.StopSound, null, weaponBarrel);
    }

    public void PlayShot()
    {
        // The shot is posted with no target object.
        EventManager.Instance.PostEvent(_shotSound, EventAction.PlaySound);
    }
}
