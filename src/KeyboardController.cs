/*
 * Buys GC with real money when Steam is not there: the purchase goes through the payment web
 * service, whose page opens in the browser, and the wallet is then watched until the GC arrives.
 * The purchase runs in three steps a subclass may change: entering (the cash service connects),
 * the loading screen, and the request for the purchase. The currency, the callback for a
 * confirmed purchase and the failure handling are shared with the subclass.
 */
using System;
using Assets.Scripts.Services.Payments;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal class KeyboardController : IRealMoneyPurchaseHandler
{
    /// <summary>The cash service the purchase is made through.</summary>
    protected IGalaxyCashService muy;

    /// <summary>The loading screen shown while the purchase runs.</summary>
    protected GameObject muz;

    /// <summary>The currency the player pays in.</summary>
    protected string mva = RealMoneyCurrency.USD.ToString();

    /// <summary>Called once the purchase is paid and the wallet refreshed.</summary>
    protected Action mvr = delegate { };

    [Inject]
    internal IServiceRequestFactory aplw { get; set; }

    [Inject]
    internal SceneNavigator aplx { get; set; }

    [Inject]
    internal IGameObjectFactory aplz { get; set; }

    public void SetCurrency(RealMoneyCurrency currency)
    {
        mva = currency.ToString();
    }

    public void ConfirmPurchase(Action onConfirmed)
    {
        mvr = onConfirmed;
    }

    public void CancelPurchase(Action onCancelled)
    {
        HideLoadingScreen();
        onCancelled();
    }

    public void Reset()
    {
        HideLoadingScreen();
        muy = null;
        mvr = delegate { };
    }

    public void Purchase(IGalaxyCashService galaxyCashService)
    {
        muy = galaxyCashService;
        OnEnterScene();
    }

    public void ApplyPurchase(PlayerSession session)
    {
        OnSceneLoaded();
        PrepareRequest(session);
    }

    protected virtual void OnEnterScene()
    {
        muy.Connect();
    }

    protected virtual void OnSceneLoaded()
    {
    }

    protected virtual void PrepareRequest(PlayerSession session)
    {
        new PaymentService().FetchToken(session.Token, false, ulong.Parse(session.wvo), mva, delegate(string token, string url)
        {
            Application.OpenURL(url);
            aplx.mtz(mvr, null);
        }, delegate(Exception exception)
        {
            mvq(new ServiceBehaviour(ServerOperationCode.BUY_GC));
        });
    }

    /// <summary>A failed purchase: the loading screen goes and the error is shown.</summary>
    protected void mvq(ServiceBehaviour behaviour)
    {
        HideLoadingScreen();
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }

    void HideLoadingScreen()
    {
        if (muz != null)
        {
            UnityEngine.Object.Destroy(muz);
            muz = null;
        }
    }
}
