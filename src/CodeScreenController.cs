/*
 * Controls the promo-code entry screen. Open shows it and notifies listeners, SubmitCode sends the
 * code to PromoCodeController.Redeem and puts up a loading overlay, and the success or failure
 * callback removes the overlay. On success the screen shows its confirmation and a sound plays on
 * the screen's object. On failure the screen stays as it was, so another code can be entered.
 */
using Fabric;
using UnityEngine;

internal sealed class CodeScreenController : IGuiScreen, Svelto.ES.Legacy.IComponent
{
    private System.Action _onOpened = () => {};

    public void AddOpenedListener(System.Action val)
    {
        _onOpened += val;
    }

    public void RemoveOpenedListener(System.Action val)
    {
        _onOpened -= val;
    }

    public EnterCodeScreen CodeScreen;
    private GameObject _loadingScreen;

    [Svelto.IoC.Inject]
    public Svelto.Factories.IGameObjectFactory GameObjectFactory { private get; set; }
    [Svelto.IoC.Inject]
    public PromoCodeController CodeValidator { private get; set; }

    public GuiScreens ScreenKind() { return GuiScreens.EnterCodeScreen; }
    public TopBarStyle TopBar() { return TopBarStyle.OffScreen; }
    public ShortCutMode ShortCutKind() { return ShortCutMode.OnlyEsc; }
    public bool BlocksInput() { return true; }

    public ScreenResult Open() // Show the code screen
    {
        CodeScreen.Show();
        _onOpened.Invoke();

        return ScreenResult.TakeOverKeyboardInput;
    }

    public bool Close() // Hide the code screen
    {
        CodeScreen.Hide();

        return true;
    }

    public bool IsOpen() //Return if the screen is Active
    {
        if (CodeScreen == null)
            return false;

        return CodeScreen.IsActive();
    }

    /// <summary>
    /// The overlay is created after Redeem is called, so it covers the wait for the redeem
    /// callbacks.
    /// </summary>
    public void SubmitCode(string code) {
        CodeValidator.Redeem(code, OnRedeemed, OnRedeemFailed);
                
        ShowLoadingScreen();
    }

    void OnRedeemed() {
        HideLoadingScreen();
        CodeScreen.Confirm();
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85321752), EventAction.PlaySound, null, CodeScreen.gameObject);        
    }
    
    void OnRedeemFailed() {
        HideLoadingScreen();
    }

    void ShowLoadingScreen() {
        // Only one overlay exists at a time; a second submit while waiting reuses the one already
        // shown.
        if (_loadingScreen == null) {
            _loadingScreen = GameObjectFactory.Build(StringResolver.ResolveString(85320435));
            _loadingScreen.name = StringResolver.ResolveString(85313189);

            _loadingScreen.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85320378));
            _loadingScreen.SetActive(true);
        }
    }

    void HideLoadingScreen() {
        // Unity's overloaded bool check skips an overlay that is missing or already destroyed.
        if (_loadingScreen) MonoBehaviour.Destroy(_loadingScreen);
    }

    GuiScreens IGuiScreen.GetScreen() { return ScreenKind(); }
    TopBarStyle IGuiScreen.GetTopBarStyle() { return TopBar(); }
    ShortCutMode IGuiScreen.GetShortCutMode() { return ShortCutKind(); }
}
