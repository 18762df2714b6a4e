/*
 * Tracks remaining premium play time, loads the offer catalogue and progression values from the
 * server, and runs the purchase flow. OnFrameworkInitialized starts both catalogue loads and a
 * remaining-time request. Tick then counts the time down while isCountingDown is set and fires the
 * timeout listeners when it drops below zero. IsReadyForPurchase stays false until both loads have
 * answered and while a purchase is in flight. To buy, SelectOffer stores an index and waits for
 * the next wallet change to pick a dialog; BuyPremiumTime then shows a lock screen and, on answer,
 * updates the wallet balance and the remaining time.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Mothership;
using Svelto.Context;
using Svelto.ServiceLayer;
using Svelto.Ticker;
using UnityEngine;

internal sealed class PremiumTimer : ITickable, IWaitForFrameworkInitialization
{
    public PremiumOffer[] Offers;
    /// <summary>
    /// Index into Offers, set by SelectOffer and read by OnWalletChanged and BuyPremiumTime. No
    /// bounds check is made against Offers.Length.
    /// </summary>
    private uint selectedProductIndex;
    private bool isPurchasing;
    private bool isProductCatalogueLoaded;
    private bool isPremiumTimeLeftLoaded;
    private bool isCountingDown;
    private GameObject userInputLockScreen;
    private TimeSpan remainingPlayTime;
    public BuyPremiumView PremiumView;
    private Action<TimeSpan> currentPlayTimeChanged;
    private Action onPlayTimeOut;
    private Action<PremiumOffer[]> onProductsLoaded;
    private IServiceRequestFactory serviceRequests;
    private Svelto.Factories.IGameObjectFactory gameObjectFactory;
    private IWallet wallet;
    private int rank;
    private int score;
    private int bonus;
    /// <summary>
    /// Each delegate starts with a static no-op handler, so the later direct invocations never hit
    /// null, even with no subscribers or after every subscriber is removed.
    /// </summary>
    public PremiumTimer()
    {
        currentPlayTimeChanged = NullOnCurrentPlayTimeChanged;
        onPlayTimeOut = NullOnPlayTimeOut;
        onProductsLoaded = NullOnProductsLoaded;
    }
    /// <summary>
    /// Synchronized locks on the instance, so listener adds and removes are serialized against each
    /// other. The invocations themselves take no lock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddTimeChangedListener(Action<TimeSpan> a)
    {
        currentPlayTimeChanged += a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveTimeChangedListener(Action<TimeSpan> a)
    {
        currentPlayTimeChanged -= a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddTimerElapsedListener(Action a)
    {
        onPlayTimeOut += a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveTimerElapsedListener(Action a)
    {
        onPlayTimeOut -= a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOffersLoadedListener(Action<PremiumOffer[]> a)
    {
        onProductsLoaded += a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOffersLoadedListener(Action<PremiumOffer[]> a)
    {
        onProductsLoaded -= a;
    }
    [Svelto.IoC.Inject]
    internal IServiceRequestFactory ServiceRequests
    {
        private get
        {
            return serviceRequests;
        }
        set
        {
            serviceRequests = value;
        }
    }
    [Svelto.IoC.Inject]
    internal Svelto.Factories.IGameObjectFactory GameObjectFactory
    {
        private get
        {
            return gameObjectFactory;
        }
        set
        {
            gameObjectFactory = value;
        }
    }
    [Svelto.IoC.Inject]
    internal IWallet Wallet
    {
        private get
        {
            return wallet;
        }
        set
        {
            wallet = value;
        }
    }
    public int GetRank()
    {
        return rank;
    }
    private void SetRank(int value)
    {
        rank = value;
    }
    public int GetScore()
    {
        return score;
    }
    private void SetScore(int value)
    {
        score = value;
    }
    public int GetBonus()
    {
        return bonus;
    }
    private void SetBonus(int value)
    {
        bonus = value;
    }
    public TimeSpan GetRemainingTime()
    {
        return remainingPlayTime;
    }
    public bool IsReadyForPurchase()
    {
        return !isPurchasing && isPremiumTimeLeftLoaded && isProductCatalogueLoaded;
    }
    public bool IsTimerRunning()
    {
        return isCountingDown;
    }
    public void Tick(float deltaTime)
    {
        if (isCountingDown)
        {
            var elapsed = TimeSpan.FromSeconds((double)deltaTime);
            remainingPlayTime -= elapsed;
            // The check is strictly less than zero. For example, with 0.5 s left, two ticks of 0.3
            // s leave 0.2 s and then -0.1 s; the second tick stops the countdown and fires the
            // timeout once. The flag is cleared before the callback runs, so a handler can restart
            // the countdown.
            if (remainingPlayTime < TimeSpan.Zero)
            {
                isCountingDown = false;
                onPlayTimeOut();
            }
        }
    }
    public void OnFrameworkInitialized()
    {
        LoadProductsFromGameServer();
        RequestRemainingTime(false);
    }
    /// <summary>
    /// When populateInventory is true, the premium cache is cleared before the request. A zero
    /// answer changes nothing, so no countdown starts.
    /// </summary>
    public void RequestRemainingTime(bool populateInventory)
    {
        IPremiumRequestMarker a = ServiceRequests.Create<IPremiumRequestMarker>();
        if (populateInventory)
        {
            a.ResetPremiumCache();
        }
        a.SetAnswer(new ServiceAnswer<TimeSpan>(delegate(TimeSpan remaining)
        {
            if (remaining != TimeSpan.Zero)
            {
                isCountingDown = true;
                remainingPlayTime = remaining;
                AnalyticsEvents.LogFlush();
                currentPlayTimeChanged(remainingPlayTime);
            }
        }, OnServiceError));
        a.Execute();
    }
    private void LoadProductsFromGameServer()
    {
        // Both flags are cleared before the two requests go out, so purchases stay blocked until
        // both answers arrive, in either order.
        isProductCatalogueLoaded = false;
        isPremiumTimeLeftLoaded = false;
        MissionRequest b = ServiceRequests.Create<MissionRequest>();
        b.SetAnswer(new ServiceAnswer<MissionData>(OnProductCatalogueLoaded, OnServiceError));
        b.Execute();
        IPhotonOperation c = ServiceRequests.Create<IPhotonOperation>();
        c.SetAnswer(new ServiceAnswer<ProgressionData>(OnTierRefillInfoLoaded, OnServiceError));
        c.Execute();
    }
    private void OnProductCatalogueLoaded(MissionData model)
    {
        // Offers is replaced before listeners run, but the loaded flag is set only afterwards, so
        // listeners still see IsReadyForPurchase as false.
        Offers = model.Items.ToArray();
        onProductsLoaded(Offers);
        isProductCatalogueLoaded = true;
    }
    private void OnTierRefillInfoLoaded(ProgressionData model)
    {
        SetRank(model.Value1);
        SetScore(model.Value2);
        SetBonus(model.Value3);
        isPremiumTimeLeftLoaded = true;
    }
    /// <summary>
    /// The wallet listener removes itself on its first call, so each selection reacts to exactly
    /// one wallet change.
    /// </summary>
    public void SelectOffer(uint a)
    {
        selectedProductIndex = a;
        Wallet.AddWalletChangedListener(OnWalletChanged);
    }
    private void OnWalletChanged(uint a, uint b)
    {
        Wallet.RemoveWalletChangedListener(OnWalletChanged);
        if (PremiumView != null)
        {
            // The second wallet argument must be at least the offer cost; an equal value is enough
            // to show the confirmation dialog.
            if (b >= Offers[selectedProductIndex].cost)
            {
                PremiumView.ShowConfirmationDialog(Offers[selectedProductIndex].name, Offers[selectedProductIndex].cost);
                return;
            }
            PremiumView.ShowNotEnoughMoneyDialog();
        }
    }
    public void BuyPremiumTime()
    {
        // Set before the request goes out, so IsReadyForPurchase reports false while it is in
        // flight. Both the success handler and OnServiceError clear it.
        isPurchasing = true;
        ShowLoadingIndicator();
        PurchaseRequest a = ServiceRequests.Create<PurchaseRequest, uint>(selectedProductIndex);
        a.SetAnswer(new ServiceAnswer<PurchaseResponse>(delegate(PurchaseResponse remaining)
        {
            isPurchasing = false;
            HideLoadingIndicator();
            isCountingDown = true;
            // The first two entries of the response currencies become the new wallet balance.
            Wallet.SetBalance(new Balance(remaining.currencies[0], remaining.currencies[1]));
            remainingPlayTime = remaining.remainingPlayTime;
            currentPlayTimeChanged(remainingPlayTime);
            AnalyticsEvents.LogKeyedValue(selectedProductIndex, Offers[selectedProductIndex].cost);
        }, OnServiceError));
        a.Execute();
    }
    /// <summary>
    /// Shared by all requests, including the catalogue and time requests. Hiding the indicator does
    /// nothing when no lock screen exists.
    /// </summary>
    private void OnServiceError(ServiceBehaviour a)
    {
        ErrorWindow.ShowStandardErrorWindow(a);
        HideLoadingIndicator();
        isPurchasing = false;
    }
    public void ShowLoadingIndicator()
    {
        // Each call builds a fresh lock screen and overwrites the stored reference.
        userInputLockScreen = GameObjectFactory.Build(StringResolver.ResolveString(85315268));
        userInputLockScreen.SetActive(true);
    }
    public void HideLoadingIndicator()
    {
        if (userInputLockScreen != null)
        {
            UnityEngine.Object.Destroy(userInputLockScreen);
        }
    }
    private static void NullOnCurrentPlayTimeChanged(TimeSpan a)
    {
    }
    private static void NullOnPlayTimeOut()
    {
    }
    private static void NullOnProductsLoaded(PremiumOffer[] a)
    {
    }
}
