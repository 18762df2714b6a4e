/*
 * The view of the Galaxy Cash screen, where the player buys GC with real money: its bundle
 * buttons send their bundle's place among the cash points and its currency list the currency
 * picked. A bundle's cash point is the amount of GC it gives, with its price in each currency; the
 * player's pick goes to the real-money purchase handler.
 */
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.SignalChain;
using UnityEngine;

internal sealed class GalaxyCashView : MonoBehaviour, IChainListener
{
    RealMoneyCurrency _currency = RealMoneyCurrency.USD;

    [Inject]
    internal IRealMoneyPurchaseHandler PurchaseHandler { private get; set; }

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    [Inject]
    internal InventoryScreen Screen { private get; set; }

    void Start()
    {
        Screen.View = gameObject;
        gameObject.SetActive(false);
    }

    public void Listen(object message)
    {
        if (message is RealMoneyCurrency)
        {
            _currency = (RealMoneyCurrency)message;
            PurchaseHandler.SetCurrency(_currency);
        }
        else if (message is int)
        {
            int bundle = (int)message;
            ICashPointsLoader loader = RequestFactory.Create<ICashPointsLoader>();
            loader.SetAnswer(new ServiceAnswer<GalaxyCashEntryPointTable>(table => Buy(table, bundle), ErrorWindow.ShowStandardErrorWindow));
            loader.Execute();
        }
    }

    void Buy(GalaxyCashEntryPointTable cashPoints, int bundle)
    {
        string amount = new List<string>(cashPoints.table.Keys)[bundle];
        string name = SessionState.GetInstance().GetName();
        PlayerSession session = new PlayerSession(SessionPlatform.PC, name, name, SystemInfo.operatingSystem);
        session.wvo = amount;
        session.wvr = cashPoints.table[amount][_currency.ToString()];
        session.wvs = amount;
        PurchaseHandler.ApplyPurchase(session);
    }
}
