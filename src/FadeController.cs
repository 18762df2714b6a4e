/*
 * Posts sound events in response to per-slot state events, treating the local slot differently
 * from all other slots. RegisterListeners subscribes activate, resume, pause, reset and deactivate
 * listeners for every slot on StateEvents. Activations raise activeCount and resumes lower it, and
 * UpdateLoopSound starts or stops one looping sound as the count crosses zero. Deactivation starts
 * a two-second FadeIn or FadeOut coroutine, and its timer suppresses repeat deactivation sounds
 * until it runs out.
 */
using System.Collections;
using System.Collections.Generic;
using Fabric;
using Svelto.IoC;
using UnityEngine;

class FadeController : ComponentBase2
{
    /// <summary>
    /// Local and remote handlers share this counter, so it counts active slots of both kinds.
    /// </summary>
    int activeCount;
    bool isLoopPlaying;
    /// <summary>
    /// A positive value means a fade coroutine is still running. Deactivate handlers check it to
    /// avoid starting a second fade.
    /// </summary>
    float fadeInTimer;
    float fadeOutTimer;
    CameraProbe configService;
    TeamBaseEvents stateEvents;

    [Inject]
    public CameraProbe ConfigService
    {
        private get { return configService; }
        set { configService = value; }
    }

    [Inject]
    public TeamBaseEvents StateEvents
    {
        private get { return stateEvents; }
        set { stateEvents = value; }
    }

    /// <summary>
    /// Listeners are registered only here, so StateEvents must already be injected when this runs.
    /// </summary>
    public void OnDependenciesInjected()
    {
        RegisterListeners();
    }

    void RegisterListeners()
    {
        int localSlot = GameTime.GetLocalSlot();
        HashSet<int> slots = GameTime.GetSlots();

        foreach (int slot in slots)
        {
            if (slot == localSlot)
            {
                StateEvents.AddActivateListener(slot, OnLocalActivated);
                StateEvents.AddResumeListener(slot, () =>
                {
                    activeCount--;
                    UpdateLoopSound();
                    EventManager.Instance.PostEvent(StringResolver.ResolveString(85235722), EventAction.PlaySound);
                });
                StateEvents.AddPauseListener(slot, OnLocalPaused);
                StateEvents.AddResetListener(slot, () =>
                {
                    EventManager.Instance.PostEvent(StringResolver.ResolveString(85236506), EventAction.PlaySound);
                });
                StateEvents.AddDeactivateListener(slot, () =>
                {
                    // A second local deactivation within two seconds of the first posts no sound
                    // and starts no new fade.
                    if (fadeInTimer <= 0f)
                    {
                        TaskRunner.Instance.Run(FadeIn(), true);
                        EventManager.Instance.PostEvent(StringResolver.ResolveString(85235722), EventAction.PlaySound);
                    }
                });
            }
            else
            {
                StateEvents.AddActivateListener(slot, () =>
                {
                    activeCount++;
                    UpdateLoopSound();
                    EventManager.Instance.PostEvent(StringResolver.ResolveString(85236570), EventAction.PlaySound);
                });
                StateEvents.AddResumeListener(slot, OnRemoteResumed);
                StateEvents.AddPauseListener(slot, () =>
                {
                    EventManager.Instance.PostEvent(StringResolver.ResolveString(85236570), EventAction.PlaySound);
                });
                StateEvents.AddResetListener(slot, () =>
                {
                    EventManager.Instance.PostEvent(StringResolver.ResolveString(85236518), EventAction.PlaySound);
                });
                StateEvents.AddDeactivateListener(slot, OnRemoteDeactivated);
            }
        }
    }

    IEnumerator FadeIn()
    {
        fadeInTimer = 2f;

        // The timer drops by each frame's deltaTime, so at 60 frames per second the loop yields
        // for about 120 frames before ending at zero or below.
        while ((fadeInTimer -= Time.deltaTime) > 0f)
            yield return null;
    }

    void OnRemoteDeactivated()
    {
        // Remote deactivations use their own timer, so a remote fade-out never blocks a local
        // fade-in.
        if (fadeOutTimer <= 0f)
        {
            TaskRunner.Instance.Run(FadeOut(), true);
            EventManager.Instance.PostEvent(StringResolver.ResolveString(85235922), EventAction.PlaySound);
        }
    }

    IEnumerator FadeOut()
    {
        fadeOutTimer = 2f;

        while ((fadeOutTimer -= Time.deltaTime) > 0f)
            yield return null;
    }

    void OnLocalActivated()
    {
        activeCount++;
        UpdateLoopSound();
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85235867), EventAction.PlaySound);
    }

    void OnRemoteResumed()
    {
        activeCount--;
        UpdateLoopSound();
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85235922), EventAction.PlaySound);
    }

    void OnLocalPaused()
    {
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85235867), EventAction.PlaySound);
    }

    /// <summary>
    /// isLoopPlaying makes the loop start only on the step from zero to one active slot and stop
    /// only once the count falls to zero or below, so repeated activations never post duplicate
    /// PlaySound events.
    /// </summary>
    void UpdateLoopSound()
    {
        if (activeCount > 0)
        {
            if (!isLoopPlaying)
            {
                EventManager.Instance.PostEvent(StringResolver.ResolveString(85236707), EventAction.PlaySound);
                isLoopPlaying = true;
            }
        }
        else if (isLoopPlaying)
        {
            EventManager.Instance.PostEvent(StringResolver.ResolveString(85236707), EventAction.StopSound);
            isLoopPlaying = false;
        }
    }
}
