/*
 * Drives the login screen from typing credentials to the start of game-data loading. A click
 * checks the fields, loads the string table, authenticates through RoboAuthService, then chains
 * asynchronous callbacks: a PlayerIOSession login, saving remember-me preferences,
 * EasyAntiCheatClient readiness and validation, a build check, and two server requests over a
 * PlayerIoMessageRouter whose replies arrive in OnDataMessages. Failures, including exceptions
 * caught by Unity's log callbacks on other threads, are reported by writing errorMessage. Update
 * picks that up each frame, reports it, shows one error dialog and disables itself until the
 * dialog is dismissed. A 90-second task reports a timeout unless user data arrives first.
 */
using Fabric;
using PlayerIOClient;
using Svelto.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Login
{
    public class Login : MonoBehaviour
    {
        public UIInput username;

        public UIInput password;

        public UIToggle rememberMe;

        /// <summary>
        /// Its isOpen state stops several failure callbacks from overwriting the error while a
        /// dialog is showing.
        /// </summary>
        public GenericErrorDialogue errorDialog;

        /// <summary>
        /// Its text also serves as the current phase label, which the timeout report reads.
        /// </summary>
        public GenericLoadingScreen loadingScreen;
        public GameObject steamLogo;

        public GameObject gameAnalytics;

        public UIPanel Panel;

        public SteamLogin SteamLogin;

        public UISprite PanelDark;

        public UISprite PanelShadow;

        public UIButton LoginWithSteam;

        /// <summary>
        /// Mirrors the rememberMe toggle. Start loads it from PlayerPrefs, and OnLoginSuccess uses
        /// it to decide whether the encrypted credentials are stored.
        /// </summary>
        public bool RememberMe;

        /// <summary>
        /// Combined with SteamManager readiness wherever a Steam path is chosen. Because it is
        /// static, a change applies to every Login instance.
        /// </summary>
        public static bool SteamLoginEnabled = true;

        /// <summary>
        /// Credentials used for authentication. Start fills them from saved preferences, and the
        /// submit handlers or IsCorrectCredentialSyntax overwrite them from the fields.
        /// ConnectToPlayerIOUsingBasic replaces username_str with the name returned by the auth
        /// service.
        /// </summary>
        private string username_str;
        private string password_str;

        /// <summary>
        /// Holds the StringTable load result from ClearFiles. It decides whether authentication
        /// starts and whether SendHeartBeatEvent calls ErrorReporter.
        /// </summary>
        private bool _steamLinked = false;
        /// <summary>
        /// True until Show first runs while Steam is unavailable. That call applies the one-time
        /// panel shrink and clears the flag so the shrink is not repeated.
        /// </summary>
        private bool _hasShownSteamLogin = true;

        /// <summary>
        /// The single error channel for the whole flow. The next Update shows any non-empty value
        /// and resets it to empty. Several failure callbacks write only while it is empty and no
        /// dialog is open, so the first error wins.
        /// </summary>
        private string errorMessage = string.Empty;
        private string errorStack = string.Empty;
        /// <summary>
        /// Guards errorMessage and errorStack between LogCallback, which may run off the main
        /// thread, and Update.
        /// </summary>
        private readonly object _errorLock = new object();
        /// <summary>
        /// The router awaiting a server reply. StoreConnection sets it, and each reply or failure
        /// sets it back to null.
        /// </summary>
        private PlayerIoMessageRouter playerIoClient;

        /// <summary>
        /// Timeout task started in PreAuthentication. SendHeartBeatEvent stops it, and so does the
        /// arrival of user data.
        /// </summary>
        private TaskRoutine sendHeartBeatsTask;
        /// <summary>
        /// Loading routine started once user data arrives. A later SendHeartBeatEvent stops it.
        /// </summary>
        private TaskRoutine fakeLoadingScreenCountDownTask;
        private RoboAuthService _authService;

        private LoginFunnel _loginFunnel;

        private void Awake()
        {
	        // Both registrations route to LogCallback, so exceptions on background threads also
	        // end up in the error dialog.
	        Application.RegisterLogCallback(LogCallback);
	        Application.RegisterLogCallbackThreaded(LogCallback);
            
            // The funnel must exist before Start and the login flow, since every stage reports its
            // step to it.
            _loginFunnel = new LoginFunnel();
            _loginFunnel.GameStarted();
            
            // Caps rendering at 60 fps. The clamp below then falls back to a windowed 1024x768
            // when the current size is unsuitable.
            Application.targetFrameRate = 60;
            ClampScreenResolution();
            Bootstrapper.GetAllResources();
            MainThreadCaller.Init();
            Utility.Console.Log("UTCTime:" + DateTime.UtcNow);
            Utility.Console.Log("LocalTime:" + DateTime.Now);
            Utility.Console.Log("Memory:" + SystemInfo.systemMemorySize);
            Utility.Console.Log("Processor:" + SystemInfo.processorType);
            Utility.Console.Log("OS:" + SystemInfo.operatingSystem);
        }

        /// <summary>
        /// Only exceptions and asserts are kept; plain logs and warnings are ignored. A newer one
        /// overwrites an older one that has not yet been shown, because Update reads only the
        /// latest pair.
        /// </summary>
        void LogCallback(string condition, string stackTrace, LogType type) {
	        if (type == LogType.Exception || type == LogType.Assert) {
		        lock (_errorLock) {
		        errorMessage = condition;
		        errorStack = stackTrace;
		        }
	        }
        }
        
        private void Start()
        {    
	        // The auth service is added as a component here, so Authenticate cannot be called
	        // before Start has run.
	        _authService = gameObject.AddComponent<RoboAuthService>();
	        // The Steam choice is made before the fields are filled. It reads PlayerPrefs
	        // directly, not the fields.
	        ShowSteamLoginOption(SteamManager.Instance().IsReady() && SteamLoginEnabled);
	        
	        username.value = string.Empty;
	        password.value = string.Empty;
	        // Saved credentials are stored encrypted by StringUtil. A missing key gives
	        // GetString's default empty string, which Decrypt receives as is.
	        username_str = StringUtil.Decrypt(PlayerPrefs.GetString("Username_str"));
	        password_str = StringUtil.Decrypt(PlayerPrefs.GetString("Password_str"));
	        // Any stored value other than 1 means remember-me is off. A missing key reads as 0.
	        RememberMe = PlayerPrefs.GetInt("RememberMe") == 1;
	        username.isSelected = true;
	        username.value = username_str;
	        password.value = password_str;
	        rememberMe.value = RememberMe;
        }

        /// <summary>
        /// The Steam logo follows only the incoming flag. The Steam login view also requires that
        /// no username is saved and remember-me is off. Example: Steam ready and enabled, no
        /// Username_str key and RememberMe 0 give true, so the normal panel hides and SteamLogin
        /// shows. Once a login has saved Username_str, the result is false and the normal panel
        /// shows.
        /// </summary>
        private void ShowSteamLoginOption(bool showSteamLogo)
        {
	        steamLogo.SetActive(showSteamLogo);
	        showSteamLogo &= !PlayerPrefs.HasKey("Username_str");
	        showSteamLogo &= PlayerPrefs.GetInt("RememberMe", 0) == 0;
	        Show(!showSteamLogo);
            SteamLogin.Show(showSteamLogo);
        }

        /// <summary>
        /// Keeps the current size only if it exactly matches an entry in Screen.resolutions and is
        /// at least 800 wide. Example: a listed 640x480 fails the width test, so the window is set
        /// to 1024x768 windowed. A listed 1280x720 is kept.
        /// </summary>
        private static void ClampScreenResolution()
        {
	        bool flag;
	        Resolution[] resolutions = Screen.resolutions;
	        flag = false;
	        foreach (Resolution resolution in resolutions) {
		        if (Screen.width != resolution.width || Screen.height != resolution.height ||
		            Screen.width < 800) continue;
                
		        flag = true;
		        break;
	        }
	        if (!flag)
	        {
		        Screen.SetResolution(1024, 768, false);
	        }
        }

        /// <summary>
        /// Called by the input's submit event. UIInput.current is the field that fired it.
        /// </summary>
        public void OnSubmitPassword()
        {
	        TakePassword(UIInput.current.value);
        }

        private void TakePassword(string password)
        {
	        password_str = password;
        }

        public void OnSubmitUsername()
        {
	        TakeUsername(UIInput.current.value);
        }

        private void TakeUsername(string username)
        {
	        username_str = username;
        }

        /// <summary>
        /// Only the field changes here. PlayerPrefs are written later, in OnLoginSuccess.
        /// </summary>
        public void OnValueChangeRememberMe()
        {
	        RememberMe = rememberMe.value;
        }
        

        public void OnClickRegisterButton()
        {
            Application.OpenURL("http://www.game-portal.example/player/register/");
        }

        public void OnClickLoginButton()
        {
	        // If the check fails, it has already set errorMessage. Update shows that message, and
	        // only the re-registration below runs.
	        if (IsCorrectCredentialSyntax())
	        {
		        // Authentication waits until PreAuthentication has loaded the string table, and
		        // runs only if that load succeeded.
		        PreAuthentication(delegate
		        {
			        loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.AUTHENTICATING);
			        ShowLoadingScreen(true);

			        // The first handler receives the account data, the second switches to
			        // ConnectToPlayerIOUsingSimple, and the third routes errors to OnLoginError.
			        _authService.Authenticate(username_str, password_str, delegate(Dictionary<string, object> data) {
				        if (SteamManager.Instance().IsReady() && SteamLoginEnabled)
				        {
					        // All three LinkWithSteam callbacks continue to
					        // ConnectToPlayerIOUsingBasic with the same data, so the linking
					        // outcome never decides whether login proceeds.
					        SteamLogin.LinkWithSteam(username_str, password_str, () => ConnectToPlayerIOUsingBasic(data), () => ConnectToPlayerIOUsingBasic(data), (e) => ConnectToPlayerIOUsingBasic(data));
				        }
				        else
				        {
					        ConnectToPlayerIOUsingBasic(data);
				        }
			        }, ConnectToPlayerIOUsingSimple, OnLoginError);
		        });
	        }
            // The log callbacks are registered again on every click, including clicks that fail
            // the syntax check.
            Application.RegisterLogCallback(LogCallback);
	        Application.RegisterLogCallbackThreaded(LogCallback);
        }

        /// <summary>
        /// Shows the loading screen and starts the 90-second timeout. It then routes maintenance
        /// messages into errorMessage and loads the string table, running callback only if the load
        /// succeeds. Because the timeout starts here, any error later shown by Update stops it
        /// through SendHeartBeatEvent.
        /// </summary>
        public void PreAuthentication(Action callback)
        {
            _loginFunnel.LoginButtonClicked();
            ShowLoadingScreen(true);
            Utility.Console.Log("PreAuthentication");
          
            sendHeartBeatsTask = TaskRunner.Instance.CreateTask().Start(WaitForLoginSucceed(), true);
            
            // Until GetUserData arrives and detaches this callback, maintenance text is delivered
            // as a login error.
            MaintenanceDialogController.GetInstance().SetCallback(true, s => errorMessage = s);
            
            loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOAD_CONFIG_DATA);
            TaskRunner.Instance.Run(ClearFiles(callback), false);
        }

        /// <summary>
        /// The username is checked first, so if both fields are empty only the username message is
        /// reported. On success the field values replace username_str and password_str, overriding
        /// any submitted or saved values.
        /// </summary>
        private bool IsCorrectCredentialSyntax()
        {
	        if (username.value == string.Empty)
	        {
		        errorMessage = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOGIN_FAIL_USERNAME);
		        return false;
	        }
	        if (password.value == string.Empty)
	        {
		        errorMessage = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOGIN_FAIL_PASSWORD);
		        return false;
	        }
	        TakeUsername(username.value);
	        TakePassword(password.value);
	        return true;
        }

        public void ShowLoadingScreen(bool show)
        {
            loadingScreen.gameObject.SetActive(show);
        }

        /// <summary>
        /// A null Panel skips everything, including the Steam button handling. When Steam is
        /// unavailable, the first call shrinks PanelDark and PanelShadow by 40 pixels and hides
        /// LoginWithSteam. _hasShownSteamLogin ensures that repeated calls do not keep shrinking
        /// them.
        /// </summary>
        public void Show(bool show)
		{
			if (!(Panel != null))
			{
				return;
			}
			Panel.enabled = show;
			Panel.gameObject.SetActive(show);
			if (SteamLoginEnabled && SteamManager.Instance().IsReady())
			{
				return;
			}
			if (_hasShownSteamLogin)
			{
				UISprite component = PanelDark.GetComponent<UISprite>();
				component.height = component.height - 40;
				UISprite uISprite = PanelShadow.GetComponent<UISprite>();
				uISprite.height = uISprite.height - 40;
				LoginWithSteam.enabled = false;
				LoginWithSteam.gameObject.SetActive(false);
				_hasShownSteamLogin = false;
			}
		}
		
		public void SwapToSteamLogin()
		{
			Show(false);
			SteamLogin.Show(true);
		}

		/// <summary>
		/// Waits for StringTable.LoadAsync and stores its result in _steamLinked. Callback runs
		/// only on true. On false, the error message is set instead and authentication never
		/// starts.
		/// </summary>
		IEnumerator ClearFiles(Action callback)
        {
            yield return StringTable.LoadAsync(delegate(bool loaded)
            {
                _steamLinked = loaded;
            });
            if (_steamLinked)
            {
                callback();
            }
            else
            {
                errorMessage = "Failed to delete local content files";
            }
        }
        
        /// <summary>
        /// Starts the session with only the username, then registers the typed credentials with
        /// PlayerIOSession. On success the password hash is migrated before OnLoginSuccess
        /// continues the chain.
        /// </summary>
        public void ConnectToPlayerIOUsingSimple()
        {
	        SessionState.Begin(username_str);
	        loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.CONNECTING_TO_SERVER);
	        
	        PlayerIOSession.GetInstance().RegisterUser(username_str, password_str, delegate(Client client)
	        {
		        MigratePasswordForPlayerIo();
		        this.OnLoginSuccess(client);
	        }, OnLoginError);
        }
        /// <summary>
        /// Expects data to hold USERNAME, EQUIPPED_ACHIEVEMENTS and a CREDENTIALS dictionary
        /// containing TOKEN and USER_ID. A missing key throws KeyNotFoundException from the
        /// indexer. A value of another type becomes null through as.
        /// </summary>
        public void ConnectToPlayerIOUsingBasic(Dictionary<string, object> data)
        {
	        username_str = data[RoboAuthService.AuthKeys.USERNAME] as string;
            	                            List<object> equippedAchievements = data[RoboAuthService.AuthKeys.EQUIPPED_ACHIEVEMENTS] as List<object>;
            	                            SessionState.Begin(username_str, equippedAchievements);
            	
            	                            loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.CONNECTING_TO_SERVER);
            	
            	                            Dictionary<string, object> credentialsDict = data[RoboAuthService.AuthKeys.CREDENTIALS] as Dictionary<string, object>;
            	                            string connectionKey = credentialsDict[RoboAuthService.AuthKeys.TOKEN] as string;
            	                            string userId = credentialsDict[RoboAuthService.AuthKeys.USER_ID] as string;
            	                            PlayerIOSession.GetInstance().LoginUser(connectionKey, userId, OnLoginSuccess, OnLoginError);
        }
        /// <summary>
        /// Hashes the typed password with BCrypt at work factor 8, which is 2^8 key-expansion
        /// rounds, and sends it with the session's user id to the auth service. It needs that user
        /// id, so it runs only after RegisterUser succeeds.
        /// </summary>
        void MigratePasswordForPlayerIo()
        {
        	var password = BCrypt.Net.BCrypt.HashPassword(password_str, 8);
        	_authService.Migrate(PlayerIOSession.GetInstance().GetUserId(), password);
        }
        /// <summary>
        /// Fires once after 90 seconds, and the loading screen text at that moment names the
        /// stalled phase. It is stopped earlier if user data arrives or any error is reported.
        /// </summary>
        IEnumerator WaitForLoginSucceed()
        {
	        yield return new WaitForSeconds(90f);
	        SendHeartBeatEvent("LoginPerformance", "Login Failed, Timeout | Loading Phase : " + loadingScreen.text, null);
        }
        
        public void OnClickRecoverPassword()
        {
            Application.OpenURL("http://www.game-portal.example/player/login/do_reset_password/?step=2");
        }

        /// <summary>
        /// Saves or clears credentials according to remember-me, then waits for
        /// EasyAntiCheatClient. With remember-me unchecked only the password is deleted.
        /// Username_str remains, which later stops ShowSteamLoginOption from choosing the Steam
        /// view.
        /// </summary>
        public void OnLoginSuccess(Client client)
        {
            Client client2 = client;
            _loginFunnel.LoginSucceeded();
            if (RememberMe)
            {
                PlayerPrefs.SetInt("RememberMe", 1);
                PlayerPrefs.SetString("Username_str", StringUtil.Encrypt(username_str));
                PlayerPrefs.SetString("Password_str", StringUtil.Encrypt(password_str));
            }
            else
            {
                PlayerPrefs.SetInt("RememberMe", 0);
                PlayerPrefs.DeleteKey("Password_str");
            }
            Utility.Console.Log("WaitForReady");
            
            loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.ENTERING_EAC);
            EasyAntiCheatClient.WaitForReady(delegate
            {
                _loginFunnel.EACConnected();
                Utility.Console.Log("WaitForReady success");
                ValidateEACThenGetGameData(client2);
            }, delegate(string exc)
            {
            	ShowLoadingScreen(false);
                string loginFailedMsg = "Login Failed, EACException code: " + exc;
            	playerIoClient = null;
                errorMessage = loginFailedMsg;
            });
        }
    
        /// <summary>
        /// Next link in the chain: the build check runs only after EAC validation reports success.
        /// </summary>
        void ValidateEACThenGetGameData(Client client2)
        {
	        loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOGIN_CONNECT_TO_EAC);
	        EacValidator.StartEacValidation(client2, delegate()
            {
	            _loginFunnel.EACValidated();
	            Utility.Console.Log("AuthClient success");
	            CheckGameVersion(client2);
            });
        }
        
        /// <summary>
        /// The checker supplies the build number and A/B test info. The test info is stored before
        /// game data is requested.
        /// </summary>
        void CheckGameVersion(Client client2) {
        	loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOGIN_CHECK_GAME_VERSION);
        	global::CheckGameVersion.GameVersionChecker.CheckLastBuild(client2, delegate(int p_build, ABTesting.TestInfo testInfo)
            {
	            _loginFunnel.LastBuildChecked();
	            Utility.Console.Log("CheckLastBuild success");
	            ABTestHelper.SetTestInfo(testInfo);
	            GetGameData(p_build);
            });
        }
        
        /// <summary>
        /// Logs the build with the username and enables analytics and menu audio. It then asks the
        /// server for maintenance status over the session connection. A thrown exception and a
        /// connection failure both clear playerIoClient and become the error message.
        /// </summary>
        void GetGameData(int p_build) {
        	AnalyticsEvents.LogEvent(p_build.ToString(), username_str);
        	gameAnalytics.SetActive(true);
        	Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIMenuOpen));
        	loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.JOINING_ROBOCRAFT);
        	_loginFunnel.RequestingMaintenanceMode();
        	PlayerIOSession.GetInstance().EnsureConnection(delegate(PlayerIoMessageRouter router)
	        {
		        try
		        {
			        Utility.Console.Log("Following up, ConnectToMaintenanceRoom success");
			        // The request carries no arguments. Its reply is handled by the
			        // MaintenanceMode case in OnDataMessages.
			        Message m = Message.Create("MaintenanceMode", new object[0]);
			        StoreConnection(router, m);
		        }
		        catch (Exception e)
		        {
			        playerIoClient = null;
			        errorMessage = "ConnectToMaintenanceRoom exception: " + e.Message;
		        }
	        }, delegate(Exception e, bool onRetry)
	        {
	        	playerIoClient = null;
	        	errorMessage = "PlayerIOError exception: " + e.Message;
	        });
        }
        /// <summary>
        /// Second server round, reached only from the MaintenanceMode reply. It sends GetUserData
        /// and BandwidthQuality over a freshly ensured connection.
        /// </summary>
        private void ValidateUser()
        {
        	loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.VALIDATE_USER);
        	_loginFunnel.RequestingUserValidation();
        	PlayerIOSession.GetInstance().EnsureConnection(delegate(PlayerIoMessageRouter router)
	        {
		        try
		        {
			        Utility.Console.Log("Following up, ConnectToServicesRoom success");
			        StoreConnection(router);
		        }
		        catch (Exception e)
		        {
			        playerIoClient = null;
			        errorMessage = "Validate user exception: " + e.Message;
		        }
	        }, delegate(Exception e, bool onRetry)
	        {
		        playerIoClient = null;
		        errorMessage = "Validate user PlayerIOError exception: : " + e.Message;
	        });
        }
        /// <summary>
        /// A report is sent only when _steamLinked is true, but the timeout and loading routines
        /// are always stopped. Any reported error therefore also cancels the pending 90-second
        /// timeout.
        /// </summary>
        void SendHeartBeatEvent(string title, string contextMessage, string stackTrace)
        {
	        if (_steamLinked)
	        {
		        ErrorReporter.Report(title, contextMessage, stackTrace, null);
	        }
			
	        if (sendHeartBeatsTask != null)
	        {
		        sendHeartBeatsTask.Stop();
	        }
	        if (fakeLoadingScreenCountDownTask != null)
	        {
		        fakeLoadingScreenCountDownTask.Stop();
	        }
        }

        /// <summary>
        /// OnDataMessages is registered before the request is sent, so the reply always has a
        /// handler. A send failure is recorded only if no error is pending and no dialog is open.
        /// </summary>
        private void StoreConnection(PlayerIoMessageRouter router, Message m)
        {
	        playerIoClient = router;
	        playerIoClient.RegisterHandlers(new string[] { "MaintenanceMode" }, OnDataMessages);
	        playerIoClient.SendWithCallback(m, delegate(Exception error)
	        {
		        playerIoClient = null;
		        if (string.IsNullOrEmpty(errorMessage) && !errorDialog.isOpen)
		        {
			        errorMessage = "CreateMaintenanceModeRoom exception: " + error.Message;
		        }
	        });
        }

        /// <summary>
        /// Both replies go to OnDataMessages. Each request has its own failure handler, and both
        /// write the same message text.
        /// </summary>
        private void StoreConnection(PlayerIoMessageRouter router)
        {
	        Message m = Message.Create("GetUserData", new object[0]);
	        Message m2 = Message.Create("BandwidthQuality", new object[0]);
	        playerIoClient = router;
	        playerIoClient.RegisterHandlers(new string[] { m.Type, m2.Type }, OnDataMessages);
	        playerIoClient.SendWithCallback(m, OnUserDataRequestFailed);
	        playerIoClient.SendWithCallback(m2, OnBandwidthQualityRequestFailed);
        }

        /// <summary>
        /// Keeps the first error: nothing is written if an error is already waiting or the dialog
        /// is showing.
        /// </summary>
        private void OnUserDataRequestFailed(Exception error)
        {
	        playerIoClient = null;
	        if (string.IsNullOrEmpty(errorMessage) && !errorDialog.isOpen)
	        {
		        errorMessage = "CreateUserAppearanceRequestRoom exception: " + error.Message;
	        }
        }

        private void OnBandwidthQualityRequestFailed(Exception error)
        {
	        playerIoClient = null;
	        if (string.IsNullOrEmpty(errorMessage) && !errorDialog.isOpen)
	        {
		        errorMessage = "CreateUserAppearanceRequestRoom exception: " + error.Message;
	        }
        }

        /// <summary>
        /// Dispatches server replies by message type. playerIoClient is cleared first because each
        /// reply ends the current request.
        /// </summary>
        private void OnDataMessages(object sender, Message message)
        {
	        Utility.Console.Log("OnDataMessages");
	        playerIoClient = null;
	        switch (message.Type)
	        {
	            // Payload is a boolean at index 0 and a message string at index 1. True continues
	            // to ValidateUser. False hides the loading screen and shows the GAME_CLOSED dialog
	            // with the server text, which stops the flow.
	            case "MaintenanceMode":
		            _loginFunnel.MaintenanceModeRetrieved();
		            bool gameClosed = message.GetBoolean(0U);
		            if (gameClosed)
		            {
			            Utility.Console.Log("LoginOK, following with BaseMessage.USER_DATA");
			            ValidateUser();
		            }
		            else
		            {
			            string maintenanceMessage = message.GetString(1U);
			            ShowLoadingScreen(false);
			            GenericErrorData data = new GenericErrorData(LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.GAME_CLOSED), maintenanceMessage, LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.OK), delegate
			            {
				            errorDialog.Close();
			            });
			            errorDialog.Open(data);
			            playerIoClient = null;
		            }
		            break;
	            // Payload indices 0 and 1 are booleans for the pending error dialogs, 2 and 3 are
	            // their title and body, and 4 says whether analytics tracking is on. This is the
	            // last step: the maintenance callback is detached, the timeout stopped and the
	            // loading routine started.
	            case "GetUserData":
		            _loginFunnel.UserValidated();
		            Utility.Console.Log("LoginOK, following up with AppearanceDownloader");
		            ErrorDialogPresenter.SetObsoleteCubesPending(message.GetBoolean(0U));
		            ErrorDialogPresenter.SetPlacedNotOwnedPending(message.GetBoolean(1U));
		            ErrorDialogPresenter.SetErrorTitle(message.GetString(2U));
		            ErrorDialogPresenter.SetErrorBody(message.GetString(3U));
		            MaintenanceDialogController.GetInstance().SetCallback(false, null);
		            // Stopped here so the 90-second timeout does not report a login that has
		            // completed.
		            sendHeartBeatsTask.Stop();
		            _loginFunnel.LoadingGameData();
		            AnalyticsEvents.SetTrackingEnabled(message.GetBoolean(4U));
		            fakeLoadingScreenCountDownTask = LoadingSequence.RunLoadingRoutine(false, loadingScreen);
		            break;

	            case "BandwidthQuality":
		            var calculator = new AutoQualityChooser();
		            calculator.CalculateQualityLevels(message);
		            break;
	            case "InvalidSteamUser":
		            errorMessage = message.GetString(0U);
		            break;
	            // Any other message type is treated as an error.
	            default:
		            errorMessage = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.SUCCESS_BUT_EMPTY_MESSAGE);
		            break;
	        }
        }

        public void OnLoginFail(PlayerIOError error)
        {
            OnLoginError(error);
        }

        /// <summary>
        /// Plays the menu-closed sound and hands the message and stack to Update, which shows them.
        /// </summary>
        public void OnLoginError(Exception error)
        {
            Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIMenuClosed));
	        errorMessage = error.Message;
	        errorStack = error.StackTrace;
        }
		
        
        /// <summary>
        /// Polls errorMessage every frame under _errorLock. When it is set, Update reports it and
        /// chooses a restart prompt for EAC-validation or game-version error codes. It then opens
        /// the dialog, clears the message and disables this component until the dialog button
        /// re-enables it. Example: a message containing CheckGameVersionException.CODE_ERROR shows
        /// RESTART_GAME, and its button quits the application.
        /// </summary>
        private void Update() {
        	lock (_errorLock) {
        	if (errorMessage == string.Empty) {
        		return;
        	}
        	try {
        		Utility.Console.LogError("Error message:" + errorMessage);
        		SendHeartBeatEvent("LoginPerformance", errorMessage, errorStack);
        		
	            bool needRestart = errorMessage.Contains(ValidateEACException.CODE_ERROR) || errorMessage.Contains(CheckGameVersionException.CODE_ERROR);

	            ShowLoadingScreen(false);
	            string titleText = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.LOGIN_FAIL);
	            string displayMessage;
	            if (errorMessage == string.Empty)
	            {
		            displayMessage = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOGIN_FAIL);
	            }
	            else
	            {
		            displayMessage = errorMessage;
	            }
	            string bodyText;
	            if (needRestart)
	            {
		            bodyText = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.RESTART_GAME);
	            }
	            else
	            {
		            bodyText = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.OK);
	            }
	            GenericErrorData data = new GenericErrorData(titleText, displayMessage, bodyText, delegate
	            {
		            // Re-enabling lets the next error be shown. With needRestart the application
		            // quits instead of closing the dialog.
		            enabled = true;
		            if (needRestart)
		            {
			            Application.Quit();
			            return;
		            }
		            errorDialog.Close();
	            });
	            errorDialog.Open(data);
	            errorMessage = string.Empty;
	            enabled = false;
        	} catch ( Exception e ) {
	        	Utility.Console.LogError("Exception inside Update of Login:" + e.Message);
	        	SendHeartBeatEvent("Exception inside Update of Login:", e.Message, e.StackTrace);
        	}
        	}
        }

	}
}
