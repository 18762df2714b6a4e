/*
 * Plays the mothership cube's open and close clips with sound events. Skipping jumps a running
 * clip to its end, and ClosePage invokes its callback once the close clip stops playing.
 */
using Fabric;
using System;
using System.Collections;
using UnityEngine;

public class LevelUpMothershipCubeAnimation : MonoBehaviour
{
    public string openAnimationName;
    public string closeAnimationName;

    private Animation anim;

    private void OnEnable()
    {
        // The Animation is looked up once, on the first enable, and reused after that.
        if (anim == null)
        {
            anim = GetComponent<Animation>();
        }
    }

    public void StartOpenAnimation()
    {
        EventManager.Instance.PostEvent("activity_player_levelup_enter_mothership", EventAction.PlaySound);

        anim.Play(openAnimationName);
    }

    public void SkipOpenAnimation()
    {
        if (anim.IsPlaying(openAnimationName))
        {
            // Setting the time to the clip length makes the clip finish on its next update.
            anim[openAnimationName].time = anim[openAnimationName].length;
        }
    }

    public void ClosePage(Action callback)
    {
        // A second close while closing only jumps to the end; the coroutine from the first call
        // then sees the clip stop and runs the first callback, and this call's callback is never
        // invoked.
        if (anim.IsPlaying(closeAnimationName))
        {
            anim[closeAnimationName].time = anim[closeAnimationName].length;
        }
        else
        {
            EventManager.Instance.PostEvent("activity_player_levelup_leave_mothership", EventAction.PlaySound);
            anim.Play(closeAnimationName);
            StartCoroutine(wait(callback));
        }
    }

    private IEnumerator wait(Action callback)
    {
        // Polls once per frame until the close clip is no longer playing.
        while(anim.IsPlaying(closeAnimationName))
        {
            yield return null;
        }

        callback();
    }
}
