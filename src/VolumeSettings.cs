/*
 * The music, effects and interface volumes the audio groups play at. It starts from the volumes the
 * player saved (AudioSettings keeps them in the player preferences); a new set of volumes is passed
 * to every listener, and Save writes the music and effects volumes back.
 */
using System;
using Svelto.IoC;

internal sealed class VolumeSettings : ComponentBase2
{
    Action<float, float, float> _onChanged = delegate { };
    float _music;
    float _effects;
    float _ui = 1f;
    bool _updated;

    [Inject]
    internal AudioSettings Audio { private get; set; }

    public void OnDependenciesInjected()
    {
        _music = Audio.GetMusicVolume();
        _effects = Audio.GetSfxVolume();
        _updated = true;
    }

    public void Add(Action<float, float, float> listener)
    {
        _onChanged += listener;
    }

    public bool HasAudioUpdated()
    {
        return _updated;
    }

    public float GetMusicAudioVolume()
    {
        return _music;
    }

    public float GetEffectAudioVolume()
    {
        return _effects;
    }

    public float GetUiAudioVolume()
    {
        return _ui;
    }

    public void Submit(float music, float effects, float ui)
    {
        _music = music;
        _effects = effects;
        _ui = ui;
        _updated = true;
        _onChanged(music, effects, ui);
    }

    public void Save()
    {
        Audio.SetValues(_music, _effects, Audio.IsSoundEnabled(), Audio.IsVibrationEnabled());
        Audio.Save();
    }
}
