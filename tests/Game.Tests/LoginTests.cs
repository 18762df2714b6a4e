// The login scene as the host loads it, driven as the player would.
using System;
using System.Collections.Generic;
using System.Reflection;
using GameServers;
using UnityEngine;
using Xunit;

public class LoginTests
{
    /* Each login starts as a fresh run of the program: the replies still on their way from the
       last run are delivered first, then the engine and the session's cache of server data start
       empty. */
    internal static global::Login.Login LoadLogin()
    {
        EngineHost.Reset();
        PlayerIOClient.CallbackQueue.Post(() => { });
        EngineHost.RunFrames(5);
        EngineHost.Reset();
        foreach (FieldInfo field in typeof(SessionState2).GetFields(BindingFlags.Static | BindingFlags.Public))
        {
            field.SetValue(null, null);
        }
        if (typeof(SessionState2).TypeInitializer != null)
        {
            typeof(SessionState2).TypeInitializer.Invoke(null, null);
        }
        SceneTable.Register();
        EngineHost.LoadScene(SceneTable.Starts["login"]);
        EngineHost.Frame();
        return UnityEngine.Object.FindObjectOfType<global::Login.Login>();
    }

    static void LogIn(global::Login.Login login, string username, string password)
    {
        login.username.value = username;
        login.password.value = password;
        UICamera.Notify(GameObject.Find("LoginButton"), "OnClick", null);
    }

    static bool RunUntil(Func<bool> done)
    {
        for (int frame = 0; frame < 600 && !done(); frame++)
        {
            EngineHost.Frame();
        }
        return done();
    }

    static string Body(ServerOperationCode code)
    {
        return LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(code);
    }

    static string Title(ServerOperationCode code)
    {
        return LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(code);
    }

    static bool LoadingGameData(global::Login.Login login)
    {
        return login.loadingScreen.gameObject.activeSelf && login.loadingScreen.text == Body(ServerOperationCode.LOGIN_STEP_TEXT_1);
    }

    /* Both batches of the loading sequence answered (the text of the loading screen's last step). */
    static bool GameDataLoaded(global::Login.Login login)
    {
        return login.loadingScreen.text == Body(ServerOperationCode.LOGIN_STEP_TEXT_3);
    }

    /* A user the account service does not know yet logs in through PlayerIO's simple users, and
       the service keeps the password from then on. */
    static void Register(string username, string password)
    {
        global::Login.Login login = LoadLogin();
        LogIn(login, username, password);
        Assert.True(RunUntil(() => GameDataLoaded(login) || login.errorDialog.isOpen));
        Assert.False(login.errorDialog.isOpen, login.errorDialog.bodyLabel.text);
    }

    [Fact]
    public void LogsInWithAGoodPasswordAndLoadsTheGameData()
    {
        Register("j1-pilot", "good secret");

        global::Login.Login login = LoadLogin();
        LogIn(login, "j1-pilot", "good secret");

        Assert.True(RunUntil(() => LoadingGameData(login) || login.errorDialog.isOpen));
        Assert.False(login.errorDialog.isOpen);
        Assert.True(login.loadingScreen.slider.gameObject.activeSelf);
        Assert.True(RunUntil(() => GameDataLoaded(login) || login.errorDialog.isOpen));
        Assert.False(login.errorDialog.isOpen);
    }

    [Fact]
    public void ARefusedPasswordShowsTheLoginError()
    {
        Register("j1-refused", "good secret");

        global::Login.Login login = LoadLogin();
        LogIn(login, "j1-refused", "wrong secret");

        Assert.True(RunUntil(() => login.errorDialog.isOpen));
        Assert.Equal(Title(ServerOperationCode.LOGIN_FAIL), login.errorDialog.headerLabel.text);
        Assert.Equal(Body(ServerOperationCode.LOGIN_FAIL), login.errorDialog.bodyLabel.text);
        Assert.Equal(Body(ServerOperationCode.OK), login.errorDialog.okButtonLabel.text);
        Assert.False(login.loadingScreen.gameObject.activeSelf);

        UICamera.Notify(GameObject.Find("OkButton"), "OnClick", null);
        Assert.False(login.errorDialog.isOpen);
        Assert.False(EngineHost.QuitRequested);
    }

    [Fact]
    public void LoadsBothBatchesOfGameDataThenTheMothership()
    {
        Register("j3-pilot", "secret");

        global::Login.Login login = LoadLogin();
        LogIn(login, "j3-pilot", "secret");

        Assert.True(RunUntil(() => GameDataLoaded(login)));
        Assert.Equal(1f, login.loadingScreen.slider.value);
        Assert.True(RunUntil(() => EngineHost.LoadedScene == LoadingSequence.LevelSceneName));
    }

    /* A login whose game data failed to load (the server fails the level table once), tried
       again, takes the data the first try left in the session from there and the rest from the
       server, then loads the mothership. */
    [Fact]
    public void ALoginTriedAgainAfterALoadingErrorLoadsTheGameData()
    {
        Register("j3-again", "secret");
        global::Login.Login login = LoadLogin();
        GameDataServices.LevelTable.Add(new uint[] { 0u });
        try
        {
            LogIn(login, "j3-again", "secret");
            Assert.True(RunUntil(() => login.errorDialog.isOpen));
        }
        finally
        {
            GameDataServices.LevelTable.RemoveAt(GameDataServices.LevelTable.Count - 1);
        }
        UICamera.Notify(GameObject.Find("OkButton"), "OnClick", null);

        LogIn(login, "j3-again", "secret");

        Assert.True(RunUntil(() => GameDataLoaded(login) || login.errorDialog.isOpen));
        Assert.False(login.errorDialog.isOpen, login.errorDialog.bodyLabel.text);
        Assert.True(RunUntil(() => EngineHost.LoadedScene == LoadingSequence.LevelSceneName));
    }

    [Theory]
    [InlineData("", "secret", (int)ServerOperationCode.LOGIN_FAIL_USERNAME)]
    [InlineData("j1-empty", "", (int)ServerOperationCode.LOGIN_FAIL_PASSWORD)]
    public void AnEmptyFieldShowsItsErrorAndSendsNothing(string username, string password, int error)
    {
        global::Login.Login login = LoadLogin();
        LogIn(login, username, password);
        EngineHost.Frame();

        Assert.True(login.errorDialog.isOpen);
        Assert.Equal(Body((ServerOperationCode)error), login.errorDialog.bodyLabel.text);
        Assert.False(login.loadingScreen.gameObject.activeSelf);
    }

    [Fact]
    public void WithoutSteamTheFormShowsAndItsLinksOpenThePortal()
    {
        global::Login.Login login = LoadLogin();

        Assert.True(login.Panel.gameObject.activeSelf);
        Assert.False(login.SteamLogin.gameObject.activeSelf);
        Assert.False(login.steamLogo.activeSelf);
        Assert.False(login.LoginWithSteam.gameObject.activeSelf);

        UICamera.Notify(GameObject.Find("RegisterButton"), "OnClick", null);
        UICamera.Notify(GameObject.Find("RecoverPasswordButton"), "OnClick", null);
        Assert.Equal(2, Application.OpenedURLs.Count);
        Assert.Contains("register", Application.OpenedURLs[0]);
        Assert.Contains("reset_password", Application.OpenedURLs[1]);
    }

    [Fact]
    public void RememberMeFillsTheFormNextTime()
    {
        Register("j1-remembered", "kept secret");
        global::Login.Login login = LoadLogin();
        login.rememberMe.value = true;
        LogIn(login, "j1-remembered", "kept secret");
        Assert.True(RunUntil(() => GameDataLoaded(login)));
        EngineHost.RunFrames(5);

        SceneTable.Register();
        EngineHost.LoadScene(SceneTable.Starts["login"]);
        EngineHost.Frame();
        login = UnityEngine.Object.FindObjectOfType<global::Login.Login>();

        Assert.Equal("j1-remembered", login.username.value);
        Assert.Equal("kept secret", login.password.value);
        Assert.True(login.rememberMe.value);
        Assert.NotEqual("kept secret", PlayerPrefs.GetString("Password_str"));
    }

    [Fact]
    public void AClosedGameShowsTheMaintenanceMessage()
    {
        Register("j1-maintenance", "secret");
        LoginServices.GameOpen = false;
        LoginServices.MaintenanceText = "back soon";
        try
        {
            global::Login.Login login = LoadLogin();
            LogIn(login, "j1-maintenance", "secret");

            Assert.True(RunUntil(() => login.errorDialog.isOpen));
            Assert.Equal(Title(ServerOperationCode.GAME_CLOSED), login.errorDialog.headerLabel.text);
            Assert.Equal("back soon", login.errorDialog.bodyLabel.text);
            Assert.False(LoadingGameData(login));
        }
        finally
        {
            LoginServices.GameOpen = true;
            LoginServices.MaintenanceText = string.Empty;
        }
    }

    [Fact]
    public void AnOutdatedClientIsToldToRestart()
    {
        Register("j1-outdated", "secret");
        int required = LoginServices.RequiredClientVersion;
        LoginServices.RequiredClientVersion = required + 1;
        try
        {
            global::Login.Login login = LoadLogin();
            LogIn(login, "j1-outdated", "secret");

            Assert.True(RunUntil(() => login.errorDialog.isOpen));
            Assert.Contains(CheckGameVersionException.CODE_ERROR, login.errorDialog.bodyLabel.text);
            Assert.Equal(Body(ServerOperationCode.RESTART_GAME), login.errorDialog.okButtonLabel.text);
            Assert.False(LoadingGameData(login));
        }
        finally
        {
            LoginServices.RequiredClientVersion = required;
        }
    }
}
