/*
 * Runs a currency purchase through a web page in the Steam overlay. StartPurchase shows a loading
 * screen and requests a payment token. On success it records the hard-currency balance, registers
 * a callback for the overlay closing, hides the loading screen and opens the returned URL. When
 * the overlay closes, the garage screen is shown and OnOverlayClosed compares hard currency with
 * the recorded amount. A failed token request hides the loading screen and shows an error dialogue
 * that is built once and reused.
 */
using System;
using UnityEngine;
using Mothership;
using Steamworks;
using Svelto.Tasks;
using Svelto.Factories;
using Assets.Scripts.Services.Payments;
using Assets.Scripts.UI.Garage;

/// <summary>
/// Connector to open a Steam overlay webpage for purchases
/// </summary>
internal sealed class SteamPurchaseFlow
{
    [Svelto.IoC.Inject]
    public SceneNavigator Navigator { private get; set; }

    [Svelto.IoC.Inject]
    public Mothership.IWallet Wallet { private get; set; }

    [Svelto.IoC.Inject]
    public GuiScreenController GuiController { private get; set; }

    [Svelto.IoC.Inject]
    public Svelto.Factories.IGameObjectFactory GameObjectFactory { private get; set; }

    public void StartPurchase()
    {
        this.loadingScreen = GameObjectFactory.Build(StringResolver.ResolveString(85320435));
        this.loadingScreen.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85274377));
        this.loadingScreen.gameObject.SetActive(true);
        bool steamEnabled = SteamManager.Instance().IsReady();
        // The Steam user id is passed only when Steam is ready; otherwise 0 is sent.
        this.fetchTokenTask = new PaymentService().FetchToken(SessionState.GetInstance().GetName(), steamEnabled, steamEnabled ? SteamUser.GetSteamID().m_SteamID : 0L, GA.SettingsGA.Build, delegate (string token, string url)
        {
            // Captured before the overlay opens, so OnOverlayClosed can tell whether hard currency
            // rose during the purchase.
            this.hardCurrencyBeforePurchase = Wallet.GetCurrentBalance().hardCurrency;
            this.overlayCallback = Callback<GameOverlayActivated_t>.Create(delegate (GameOverlayActivated_t overlay)
            {
                // m_bActive is 0 when the overlay closes. The callback then unregisters itself, so
                // it reacts only to the close that follows this purchase.
                if (overlay.m_bActive == 0)
                {
                    Navigator.mud(OnOverlayClosed);
                    GuiController.HandleGuiInput(GuiScreens.Garage, GuiInputType.Show);
                    this.overlayCallback.Unregister();
                }
            });
            this.loadingScreen.gameObject.SetActive(false);
            SteamFriends.ActivateGameOverlayToWebPage(url);
            Navigator.mtz(null, null);
        }, OnFetchTokenFailed);
    }

    /// <summary>
    /// Both fields are set in StartPurchase, so this has to be called only after StartPurchase.
    /// </summary>
    public void CancelPurchase()
    {
        this.fetchTokenTask.Stop();
        this.loadingScreen.gameObject.SetActive(false);
    }
    private void OnFetchTokenFailed(Exception exception)
    {
        this.loadingScreen.gameObject.SetActive(false);
        // The dialogue is built on the first failure and reused for later ones.
        if (this.errorDialogue == null)
        {
            this.errorDialogue = this.GameObjectFactory.Build("GenericDialogueView").GetComponent<GenericErrorDialogue>();
        }
        this.errorDialogue.Open(new GenericErrorData(LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85274413)), LocalizedStringTable<LocalizationTable>.GetInstance().Localize("LOC_STEAM_OPEN_03"), LocalizedStringTable<LocalizationTable>.GetInstance().Localize("LOC_STEAM_OPEN_04"), CloseErrorDialogue));
    }
    private void OnOverlayClosed()
    {
        // Navigator.mtz runs only when hard currency did not increase: for example, 50 before and
        // 50 after.
        if (Wallet.GetCurrentBalance().hardCurrency <= this.hardCurrencyBeforePurchase)
        {
            Navigator.mtz(null, null);
        }
    }
    private void CloseErrorDialogue()
    {
        this.errorDialogue.Close();
    }

    private uint hardCurrencyBeforePurchase;
	private Callback<GameOverlayActivated_t> overlayCallback;
	private GameObject loadingScreen;
	private GenericErrorDialogue errorDialogue;
	private TaskRoutine fetchTokenTask;
}
