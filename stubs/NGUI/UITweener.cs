/* Stand-in for NGUI's UITweener: the base of the tweens. Each Update moves the tween factor from
   0 towards 1 by the frame's delta over the duration and samples the subclass at that factor;
   at the end the tween disables itself and runs onFinished. */
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// The tween whose onFinished delegates are running.
    /// </summary>
    public static UITweener current;

    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        mFactor += duration > 0f ? delta / duration : 1f;

        if (mFactor >= 1f)
        {
            mFactor = 1f;
            Sample(1f, true);
            enabled = false;

            if (current == null)
            {
                EventDelegate.Execute(onFinished, this, ref current);
            }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// Finds or adds the tween on the object and restarts it from the beginning over the given
    /// duration.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.enabled = true;
        return comp;
    }
}
