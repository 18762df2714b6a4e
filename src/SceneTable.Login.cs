/*
 * The login scene, where the program starts: Login.Login with the form, the Steam panel, the error
 * dialogue and the loading screen it is handed, as the scene holds them, and the Esc menu.
 */
using UnityEngine;

public static partial class SceneTable
{
    /* The login scene: no code loads it by name, the program starts in it. */
    public const string LoginScene = "Login";

    static partial void RegisterLogin()
    {
        EngineHost.RegisterScene(LoginScene, BuildLogin);
        Starts["login"] = LoginScene;
    }

    /* Login.Login with the form, the Steam panel, the error dialogue and the loading screen it is
       handed, each button and input wired to its handler; CheckGameVersion beside it. */
    static void BuildLogin()
    {
        GameObject root = new GameObject("Login");
        global::Login.Login login = root.AddComponent<global::Login.Login>();

        GameObject panel = Child(root, "Panel");
        login.Panel = panel.AddComponent<UIPanel>();
        login.PanelDark = Child(panel, "PanelDark").AddComponent<UISprite>();
        login.PanelShadow = Child(panel, "PanelShadow").AddComponent<UISprite>();
        login.username = Field<LoginInput>(panel, "Username", login.OnSubmitUsername);
        login.password = Field<LoginInput>(panel, "Password", login.OnSubmitPassword);
        login.rememberMe = Child(panel, "RememberMe").AddComponent<UIToggle>();
        EventDelegate.Add(login.rememberMe.onChange, login.OnValueChangeRememberMe);
        Button(panel, "LoginButton", login.OnClickLoginButton);
        Button(panel, "RegisterButton", login.OnClickRegisterButton);
        Button(panel, "RecoverPasswordButton", login.OnClickRecoverPassword);
        login.LoginWithSteam = Button(panel, "LoginWithSteam", login.SwapToSteamLogin);

        login.SteamLogin = Child(root, "SteamLogin").AddComponent<SteamLogin>();
        login.steamLogo = Child(root, "SteamLogo");
        login.gameAnalytics = Child(root, "GameAnalytics");
        login.gameAnalytics.SetActive(false);

        GenericErrorDialogue errorDialog = ErrorDialogue(root, "ErrorDialog").GetComponent<GenericErrorDialogue>();
        login.errorDialog = errorDialog;

        GameObject loading = Child(root, "LoadingScreen");
        login.loadingScreen = loading.AddComponent<GenericLoadingScreen>();
        login.loadingScreen.label = Child(loading, "Label").AddComponent<UILabel>();
        login.loadingScreen.slider = Child(loading, "Slider").AddComponent<UISlider>();
        login.loadingScreen.slider.gameObject.SetActive(false);
        loading.SetActive(false);

        new GameObject("CheckGameVersion").AddComponent<CheckGameVersion>().errorDialog = errorDialog;

        GameObject pauseObject = Child(root, "PauseMenu");
        SetupSplashScreenPauseMenu pauseMenu = pauseObject.AddComponent<SetupSplashScreenPauseMenu>();
        pauseMenu.pauseMenuObject = Child(pauseObject, "Menu");
        SignalButton(pauseMenu.pauseMenuObject, "QuitButton", pauseObject.transform, ButtonType.Confirm);
        SignalButton(pauseMenu.pauseMenuObject, "CancelButton", pauseObject.transform, ButtonType.Cancel);
        pauseMenu.pauseMenuObject.SetActive(false);
    }
}
