/*
 * Brings the wallet up to date around a real-money purchase made outside the game: mud refreshes
 * it once and then calls back; mtz asks the server again every few seconds until the player's GC
 * rises (calling its first callback) or a few minutes pass (calling the second).
 */
using System;
using Mothership;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class SceneNavigator : ITickable
{
    const float PollInterval = 5f;
    const float PollDuration = 300f;

    bool _polling;
    float _untilNextPoll;
    float _timeLeft;
    uint _hardCurrencyAtStart;
    Action _onCurrencyArrived;
    Action _onGaveUp;

    [Inject]
    internal IWallet Wallet { private get; set; }

    public void mud(Action onRefreshed)
    {
        Wallet.RefreshBalance(onRefreshed);
    }

    public void mtz(Action onCurrencyArrived, Action onGaveUp)
    {
        _polling = true;
        _untilNextPoll = PollInterval;
        _timeLeft = PollDuration;
        _hardCurrencyAtStart = Wallet.GetCurrentBalance().hardCurrency;
        _onCurrencyArrived = onCurrencyArrived;
        _onGaveUp = onGaveUp;
    }

    public void Tick(float deltaSec)
    {
        if (!_polling)
        {
            return;
        }
        _timeLeft -= deltaSec;
        _untilNextPoll -= deltaSec;
        if (_timeLeft <= 0f)
        {
            _polling = false;
            if (_onGaveUp != null)
            {
                _onGaveUp();
            }
        }
        else if (_untilNextPoll <= 0f)
        {
            _untilNextPoll = PollInterval;
            Wallet.RefreshBalance(OnPolled);
        }
    }

    void OnPolled()
    {
        if (_polling && Wallet.GetCurrentBalance().hardCurrency > _hardCurrencyAtStart)
        {
            _polling = false;
            if (_onCurrencyArrived != null)
            {
                _onCurrencyArrived();
            }
        }
    }
}
