/*
 * The music and effects volumes the audio groups were last set to, for the settings screen's
 * sliders to start from.
 */
internal sealed class AudioPreferencesStore
{
    float _music;
    float _effects;

    public void OnAudioChanged(float music, float effects)
    {
        _music = music;
        _effects = effects;
    }

    public float GetMusicVolume()
    {
        return _music;
    }

    public float GetEffectsVolume()
    {
        return _effects;
    }
}
