/*
 * Keeps the total RP (experience) the player has earned since the account was made. It loads the
 * total from the server once its dependencies are in; listeners hear when it has loaded and each
 * time it changes, whether it is set outright or moved by an amount.
 */
using System;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class TotalRPEarnedService : ComponentBase2, ITotalRPEarned
{
    Action<uint> _onLoaded = delegate { };
    Action<uint> _onChanged = delegate { };
    uint[] _totalRp;

    [Inject]
    public IServiceRequestFactory RequestFactory { private get; set; }

    public void OnDependenciesInjected()
    {
        RequestFactory.Create<TotalRPEarnedRequest>()
            .SetAnswer(new ServiceAnswer<uint[]>(OnLoaded, behaviour => ErrorWindow.ShowStandardErrorWindow(behaviour)))
            .Execute();
    }

    public void OnTotalRPEarnedLoaded(Action<uint> func)
    {
        if (_totalRp != null)
        {
            func(_totalRp[0]);
        }
        else
        {
            _onLoaded += func;
        }
    }

    public void OnTotalRPEarnedChanged(Action<uint> func)
    {
        _onChanged += func;
    }

    public void UpdateTotalRPEarned(uint totalRP)
    {
        _totalRp = new uint[] { totalRP };
        _onChanged(totalRP);
    }

    public void ChangeTotalRPEarned(int amount)
    {
        UpdateTotalRPEarned((uint)(_totalRp[0] + amount));
    }

    void OnLoaded(uint[] totalRp)
    {
        _totalRp = totalRp;
        _onLoaded(_totalRp[0]);
    }
}
