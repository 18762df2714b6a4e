/*
 * The two countdowns of RoundTimer. CallbackScheduler counts down the seconds it is set to
 * (StartCountdown), as ofa advances it: its second listeners hear each whole second that passes (the int ones
 * with the seconds left), its end listeners hear it run out (the int ones with the seconds it was
 * set to); ofb is the seconds left, rounded up, and oey stops it. DelayedCallbackScheduler is the
 * countdown of a vote: aaua starts it, aaud advances it by the frame's time and tells the update
 * listeners the time left, and when it runs out the expiry listeners; aaub resets it, aauc stops
 * it where it is.
 */
using System;

internal sealed class CallbackScheduler
{
    Action _onSecond = delegate { };
    Action<int> _onSecondLeft = delegate { };
    Action _onEnd = delegate { };
    Action<int> _onEndOf = delegate { };
    float _duration;
    float _timeLeft;
    bool _running;

    public void AddSecondListener(Action listener)
    {
        _onSecond += listener;
    }

    public void RemoveSecondListener(Action listener)
    {
        _onSecond -= listener;
    }

    public void AddSecondsLeftListener(Action<int> listener)
    {
        _onSecondLeft += listener;
    }

    public void AddEndListener(Action listener)
    {
        _onEnd += listener;
    }

    public void RemoveEndListener(Action listener)
    {
        _onEnd -= listener;
    }

    public void AddEndDurationListener(Action<int> listener)
    {
        _onEndOf += listener;
    }

    public void StartCountdown(float seconds)
    {
        _duration = seconds;
        _timeLeft = seconds;
        _running = seconds > 0f;
    }

    public int ofb()
    {
        return (int)Math.Ceiling(_timeLeft);
    }

    public void oey()
    {
        _running = false;
    }

    public void ofa(float deltaTime)
    {
        if (!_running)
        {
            return;
        }
        int secondsBefore = ofb();
        _timeLeft = Math.Max(0f, _timeLeft - deltaTime);
        int secondsLeft = ofb();
        if (secondsLeft < secondsBefore)
        {
            _onSecond();
            _onSecondLeft(secondsLeft);
        }
        if (_timeLeft <= 0f)
        {
            _running = false;
            _onEnd();
            _onEndOf((int)_duration);
        }
    }
}

internal sealed class DelayedCallbackScheduler
{
    Action _onExpired = delegate { };
    Action<double> _onUpdated = delegate { };
    double _timeLeft;
    bool _running;

    public void AddExpiredListener(Action listener)
    {
        _onExpired += listener;
    }

    public void RemoveExpiredListener(Action listener)
    {
        _onExpired -= listener;
    }

    public void AddUpdatedListener(Action<double> listener)
    {
        _onUpdated += listener;
    }

    public void RemoveUpdatedListener(Action<double> listener)
    {
        _onUpdated -= listener;
    }

    public void aaua(int seconds)
    {
        _timeLeft = seconds;
        _running = true;
        _onUpdated(_timeLeft);
    }

    public void aaub()
    {
        _running = false;
        _timeLeft = 0;
    }

    public void aauc()
    {
        _running = false;
    }

    public void aaud(float deltaTime)
    {
        if (!_running)
        {
            return;
        }
        _timeLeft = Math.Max(0, _timeLeft - deltaTime);
        _onUpdated(_timeLeft);
        if (_timeLeft <= 0)
        {
            _running = false;
            _onExpired();
        }
    }
}
