/*
 * Holds editable rail-gun sound event IDs and pitch and volume step values, which default to the
 * shared sound-ID constants. Once dependencies are injected, it hands the whole component to the
 * injected RailGunSoundPlayer.
 */
using Svelto.IoC;
using UnityEngine;

public class RailGunAudioSettings : MonoBehaviour, ComponentBase2
{
    [Inject] internal RailGunSoundPlayer SettingsStore { private get; set; }

    public string chargeSound = ROB0vars.Sounds.main.Railgun_Start01_ID;
    public string fullyChargedSound = ROB0vars.Sounds.main.Railgun_StartALL01_ID;
    public string chargeCompleteSound = ROB0vars.Sounds.main.Railgun_StartLoop01_ID;
    public string allChargeCompleteSound = ROB0vars.Sounds.main.Railgun_StartLoopALL_ID;
    public string overheatSound = ROB0vars.Sounds.main.Railgun_Overheat01_ID;
    public string deactivateSound = ROB0vars.Sounds.main.Railgun_Stop02_ID;

    public float pitchChange = 0.15f;
    public float chargedPitchChange = 0.0f;
    public float volumeChange = 0.15f;

    public void OnDependenciesInjected()
    {
        SettingsStore.ApplySettings(this);
    }
}
