/*
 * The player's wallet in the mothership: the soft (RP) and hard (GC) balance as the server last
 * reported it. Listeners receive (soft, hard) on every change; a listener added once the balance
 * is known is called at once with it, and the first listener starts the load. RefreshBalance asks
 * the server again.
 */
using System;
using Mothership;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class Wallet : IWallet
{
    Balance _balance;
    bool _loaded;
    bool _loading;
    Action<uint, uint> _onChanged = delegate { };
    Action _onRefreshed = delegate { };

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    public void AddWalletChangedListener(Action<uint, uint> listener)
    {
        _onChanged += listener;
        if (_loaded)
        {
            listener(_balance.softCurrency, _balance.hardCurrency);
        }
        else if (!_loading)
        {
            RefreshBalance();
        }
    }

    public void RemoveWalletChangedListener(Action<uint, uint> listener)
    {
        _onChanged -= listener;
    }

    public void AddBalance(Balance balance)
    {
        SetBalance(new Balance(_balance.softCurrency + balance.softCurrency, _balance.hardCurrency + balance.hardCurrency));
    }

    public void SetBalance(Balance balance)
    {
        _balance = balance;
        _loaded = true;
        _onChanged(_balance.softCurrency, _balance.hardCurrency);
    }

    public void SetRPBalance(uint RP)
    {
        SetBalance(new Balance(RP, _balance.hardCurrency));
    }

    public void RefreshBalance(Action onCompleteCallback)
    {
        _onRefreshed += onCompleteCallback;
        RefreshBalance();
    }

    public void RefreshBalance()
    {
        _loading = true;
        LoadWalletService request = RequestFactory.Create<LoadWalletService>();
        request.SetAnswer(new ServiceAnswer<Balance>(OnBalanceLoaded, OnLoadFailed));
        request.Execute();
    }

    public Balance GetCurrentBalance()
    {
        return _balance;
    }

    void OnBalanceLoaded(Balance balance)
    {
        _loading = false;
        SetBalance(balance);
        Action onRefreshed = _onRefreshed;
        _onRefreshed = delegate { };
        onRefreshed();
    }

    void OnLoadFailed(ServiceBehaviour behaviour)
    {
        _loading = false;
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }
}
