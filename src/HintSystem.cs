/*
 * Decides which tutorial hint the widget shows and when. A hint becomes available once its
 * DisplayAfterEvent has happened (Always counts as having happened), and after its initial wait it
 * may be shown; when its DisplayUntilEvent happens it is done and never shown again (unless it is
 * NeverDisable), and a showing hint that should hide at once is hidden. A hint that has been shown
 * comes back only after its IndividualReshowTime, and not at all when that is negative. At most one
 * hint shows at a time, HintPeriod seconds apart at least, the highest Priority first. The events
 * come from the build mode guard.
 */
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class HintSystem : IHintSystem, ITickable, ComponentBase2
{
    readonly List<Hint> _hints = new List<Hint>();
    readonly HashSet<HintType> _events = new HashSet<HintType>();
    float _hintPeriod;
    float _lastHintTime = float.MinValue;

    public HintSystemWidget hintSystemWidget { private get; set; }

    [Inject]
    internal ITicker Ticker { private get; set; }

    [Inject]
    internal BuildModeGuard HintEvents { private get; set; }

    public void OnDependenciesInjected()
    {
        _events.Add(HintType.Always);
        Ticker.Add(this);
        HintEvents.AddHintListener(OnHintEvent);
    }

    public void AddHints(List<Hint> hints, float hintPeriod)
    {
        _hintPeriod = hintPeriod;
        for (int i = 0; i < hints.Count; i++)
        {
            Hint hint = hints[i];
            _hints.Add(hint);
            if (_events.Contains(hint.DisplayAfterEvent))
            {
                MakeAvailable(hint);
            }
        }
    }

    public void Tick(float deltaSec)
    {
        if (hintSystemWidget == null || hintSystemWidget.ShowingHint || Time.time < _lastHintTime + _hintPeriod)
        {
            return;
        }
        Hint next = null;
        for (int i = 0; i < _hints.Count; i++)
        {
            Hint hint = _hints[i];
            if (IsDue(hint) && (next == null || hint.Priority > next.Priority))
            {
                next = hint;
            }
        }
        if (next != null)
        {
            next.TimeLastDisplayed = Time.time;
            _lastHintTime = Time.time;
            hintSystemWidget.ShowHint(next);
        }
    }

    void OnHintEvent(HintType type)
    {
        _events.Add(type);
        for (int i = _hints.Count - 1; i >= 0; i--)
        {
            Hint hint = _hints[i];
            if (hint.DisplayAfterEvent == type && !hint.IsActive)
            {
                MakeAvailable(hint);
            }
            if (hint.DisplayUntilEvent == type && !hint.NeverDisable)
            {
                _hints.RemoveAt(i);
                if (hint.HideImmediatleyAfterCompleted && hintSystemWidget != null && hintSystemWidget.ShowingHint
                    && hint.TimeLastDisplayed == _lastHintTime)
                {
                    hintSystemWidget.HideHint();
                }
            }
        }
    }

    void MakeAvailable(Hint hint)
    {
        hint.IsActive = true;
        hint.TimeMadeAvailable = Time.time;
    }

    bool IsDue(Hint hint)
    {
        if (!hint.IsActive || Time.time < hint.TimeMadeAvailable + Mathf.Max(hint.InitialWaitAfterBecomingAvailable, 0f))
        {
            return false;
        }
        if (hint.TimeLastDisplayed == float.MinValue)
        {
            return true;
        }
        return hint.IndividualReshowTime >= 0f && Time.time >= hint.TimeLastDisplayed + hint.IndividualReshowTime;
    }
}
