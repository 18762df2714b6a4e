/*
 * The lobby's countdown to the start of the battle, in whole seconds; when it reaches zero the
 * map's game start audio plays. It hands itself to the lobby timer that drives it.
 */
using Fabric;
using Simulation;
using Svelto.IoC;
using UnityEngine;

public class LobbyGameStartView : MonoBehaviour, ComponentBase2
{
    public UILabel time;

    protected int _lastSeconds = -1;

    [Inject]
    internal LobbyStartTimer Timer { private get; set; }

    public void OnDependenciesInjected()
    {
        Timer.SetLobbyView(this);
    }

    public virtual void SetTimer(float secs)
    {
        int seconds = Mathf.RoundToInt(secs);
        if (seconds != _lastSeconds)
        {
            time.text = seconds.ToString();
            PlayWaitTimeAudio(seconds);
            _lastSeconds = seconds;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    protected void PlayWaitTimeAudio(int seconds)
    {
        if (seconds == 0)
        {
            MapBasedAudioEvents mapAudio = FindObjectOfType<MapBasedAudioEvents>();
            if (mapAudio != null)
            {
                EventManager.Instance.PostEvent(mapAudio.GetGameStartEvent(), EventAction.PlaySound);
            }
        }
    }
}
