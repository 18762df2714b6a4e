using System.Collections.Generic;

/// <summary>
/// Engine that handles the fabric events. Because of the set up of our SFX, we
/// can sometimes not flat out play an event if we don't want it cut off, so we need to keep a hashtable of waiting
/// events, checking every frame for them.
/// </summary>
internal sealed class AudioEventPlayer : ComponentBase2
{
    private sealed class AudioFadeState
    {
        public string fromEvent; public string toEvent; float _duration; float _remaining; public bool isActive;

        public AudioFadeState(string fromEventName, string toEventName, float duration)
        {
            fromEvent = fromEventName;
            toEvent = toEventName;
            _duration = duration;
            _remaining = duration;
            isActive = true;
        }

        public float GetProgress()
        {
            return _remaining / _duration;
        }

        public void AdvanceFade(float deltaTime)
        {
            _remaining -= deltaTime;
        }
    }

    private float _volumeRange;
    AudioFadeState _fade; 

    private float _basePitch = .8f;
    private float _pitchRange = .5f;

    private float _baseVolume = 1;
    
    private bool _isFadeStarted; 

    System.Collections.Generic.Dictionary<int, PendingAudioEvent> _pendingEvents = new Dictionary<int, PendingAudioEvent>(); 

    private sealed class PendingAudioEvent
    {
        public int priority; public string eventName; public UnityEngine.GameObject target;

        public PendingAudioEvent(int eventPriority, string name, UnityEngine.GameObject eventTarget)
        {
            priority = eventPriority;
            eventName = name;
            target = eventTarget;
        }
    }

    public void OnDependenciesInjected(){TaskRunner.Instance.Run(PlaybackLoop(), true);}
   

    private System.Collections.IEnumerator PlaybackLoop()
    {
        while (true)
        {
            yield return null;
            if (_pendingEvents.Count > 0)
            {
                foreach (KeyValuePair<int, AudioEventPlayer.PendingAudioEvent> currentEntry in _pendingEvents)
                {
                    Fabric.EventManager.Instance.PostEvent(currentEntry.Value.eventName, Fabric.EventAction.PlaySound, null, currentEntry.Value.target);
                }
                _pendingEvents.Clear();
            }

            if (_fade != null)
            {
                _fade.AdvanceFade(UnityEngine.Time.deltaTime);

                if (_fade.GetProgress() > 0)
                {
                    float fraction = 1f - _fade.GetProgress();
                    float pitch = _basePitch + fraction * _pitchRange;
                    float volume = _baseVolume + fraction * _volumeRange;

                    Fabric.EventManager.Instance.PostEvent(_fade.fromEvent, Fabric.EventAction.SetPitch, pitch, null);
                    Fabric.EventManager.Instance.PostEvent(_fade.fromEvent, Fabric.EventAction.SetVolume, volume, null);
                }
                else if (_fade.isActive)
                {
                    Fabric.EventManager.Instance.PostEvent(_fade.fromEvent, Fabric.EventAction.StopSound, null, null);
                    Fabric.EventManager.Instance.PostEvent(_fade.toEvent, Fabric.EventAction.PlaySound, null, null);
                    Fabric.EventManager.Instance.PostEvent(_fade.toEvent, Fabric.EventAction.SetVolume, 1f, null);
                    _fade.isActive = false;
                    _isFadeStarted = false;
                }
            }
        }            
    }

    // Add one of these SFX events to the queue
    public void QueueEvent(int key, int priority, string eventName, UnityEngine.GameObject target)
    {
        if (!_pendingEvents.ContainsKey(key))
        {
            _pendingEvents[key] = new PendingAudioEvent(priority, eventName, target);
        }
        else if (priority > _pendingEvents[key].priority)
        {
            _pendingEvents[key] = new PendingAudioEvent(priority, eventName, target);
        }
    }

    public void PlayEvent(string eventName, UnityEngine.GameObject target)
    {
        Fabric.EventManager.Instance.PostEvent(eventName, Fabric.EventAction.PlaySound, null, target);
    }

    public void StartFade(float duration, string fromEventName, string toEventName)
    {
        Fabric.EventManager.Instance.PostEvent(toEventName, Fabric.EventAction.StopSound, null, null);
        if(!_isFadeStarted){
            Fabric.EventManager.Instance.PostEvent(fromEventName, Fabric.EventAction.PlaySound, null, null);
            _isFadeStarted = true;
        }
        _fade = new AudioFadeState(fromEventName, toEventName, duration);
    }

    public void PlayEventAt(string eventName, UnityEngine.GameObject target)
    {
        Fabric.EventManager.Instance.PostEvent(eventName, Fabric.EventAction.PlaySound, null, target);
    }
}
