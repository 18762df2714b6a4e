/*
 * Checks the client build number against the version the server requires and passes on the
 * server's A/B test assignment. BeginVersionCheck makes sure a PlayerIO connection exists,
 * registers a handler for the GetVersionAndABTest reply and sends the request. The reply handler
 * compares the bundled client version with the server's, and only an up-to-date client gets its
 * callback with the server version and test info. Every failure is logged as a
 * CheckGameVersionException, not thrown, and m_connection is cleared once the exchange ends.
 */
using System;
using UnityEngine;
using PlayerIOClient;
using ABTesting;

public sealed partial class CheckGameVersion : MonoBehaviour
{
	public string message = "#fabric-checkversion";
    
	public GenericErrorDialogue errorDialog;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only by the same instance, so a newer instance is
	/// never cleared when an older one is destroyed.
	/// </summary>
	internal static CheckGameVersion Instance;
    
	private PlayerIoMessageRouter m_connection;
	// Awake is called when the script instance is being loaded.
	private void Awake ()
	{
		Instance = this;

		StartClientVersionCheck ();
	}

	// When destroyed ...
	private void OnDestroy ()
	{
		if (Instance == this)
			Instance = null;
	}

	// Grab the current game version from IO.
	internal void BeginVersionCheck (Client client, Action<int, TestInfo> ab_test_assigned) {
		// A connection failure goes to DownloadVersionCBError, and the callback is then never
		// called.
		Action<int, TestInfo> versionDownloaded = ab_test_assigned;
        Utility.Console.Log("#fabric-downloadversion");
        PlayerIOSession.GetInstance().EnsureConnection( (PlayerIoMessageRouter cn) => {
            DownloadVersionCB(cn, versionDownloaded);
        }, (Exception ex, bool wasReach) => {
            DownloadVersionCBError(ex);
        });
	}

	private void DownloadVersionCB (PlayerIoMessageRouter connection, Action<int, TestInfo> versionDownloaded)
	{
		try {
			Utility.Console.Log("#fabric-downloadcallbackver");
			// Create our subscription message.
			var message = Message.Create ("GetVersionAndABTest");
            m_connection = connection;

			// The reply handler is registered before the request is sent, so it is in place when
			// the response arrives.
			m_connection.RegisterHandlers (new string[] { "GetVersionAndABTest" }, (object sender, Message messageReceived) => {
				HandleVersionMessage (sender, messageReceived, versionDownloaded);
			});
            
            // Send our message.
            m_connection.SendWithCallback (message, (Exception error) =>
            {
                // This error callback logs and clears m_connection; versionDownloaded is not
                // called from here.
                Utility.Console.LogError ("#fabric-downloadabtest");
                
                Debug.LogException(new CheckGameVersionException("#fabric-downloadabtestfan"));
                
                m_connection = null;
			});
		} catch (Exception ex) {
			Debug.LogException (new CheckGameVersionException ("#fabric-downloadversionexception", ex));
		}
	}
    

	private void DownloadVersionCBError (Exception e) {
        Debug.LogException (new CheckGameVersionException ("#fabric-connectionerror", e));
	}

	private void HandleVersionMessage (object sender, Message messageReceived, Action<int, TestInfo> versionDownloaded)
	{
        Utility.Console.Log("#fabric-downloadcallbackversion");
		string versionString;
		int version;
        string testName;
        int testGroup;
		// Parse the message.
		switch (messageReceived.Type) {
		case "GetVersionAndABTest":
			// Reply layout: the int version at index 0, the test name at 1 and the test group at
			// 2.
			version = messageReceived.GetInt (0);
            testName = messageReceived.GetString(1);
            testGroup = messageReceived.GetInt(2);
            TestInfo abinfo = new TestInfo() { ActiveTestName = testName, TestGroup = testGroup};
			CheckCurrentClientVersion (
				version, 
				(serverVersion) => {
					versionDownloaded (serverVersion, abinfo);
				}
            );
			break;
            
		// Error replies carry their text at index 0 and are only logged.
		case "Error":
		case "VersionError":
			// Get message.
			versionString = messageReceived.GetString (0);
			Debug.LogException (new CheckGameVersionException (versionString));
			break;
		}
		// Cleared for every reply type, including types that match no case.
		m_connection = null;
	}

	private void CheckCurrentClientVersion (int serverVersion, Action<int> versionCheckComplete) {
		bool upToDate = CheckClientVersion (serverVersion);
        if (upToDate) {
			if (versionCheckComplete!=null)
				versionCheckComplete(serverVersion);
		} else {
            // An outdated client is only logged; versionCheckComplete is never called.
            Debug.LogException(new CheckGameVersionException("#fabric-clientversionerror"));
        }
	}

	private void StartClientVersionCheck ()
	{
		StartCoroutine (DownloadClientVersion ());
	}

	// Compare the IO version against current client version.
	private bool CheckClientVersion (int serverVersion) {
		// Example: client 120 against server 118 passes, 117 against 118 fails, and equal numbers
		// pass.
		var clientVersion = ClientVersionAsNumbers ();
        Utility.Console.LogError("#fabric-clientver" + clientVersion + "#fabric-serverver" + serverVersion);
		return clientVersion >= serverVersion;
	}

	// Convert string version number into an int.
	private int ClientVersionAsNumbers () {
        // Reads the bundled text resource as a whole number. A missing resource gives -1, which
        // fails against any server version of zero or more. Non-numeric text makes Convert.ToInt32
        // throw.
        TextAsset resource = (Resources.Load("data/versionInfo/ClientVersionNumber") as TextAsset);
		if (resource != null) {
			var clientVersion = resource.text.Trim ();
			return Convert.ToInt32 (clientVersion);
		}
		return -1;
	}
}

/// <summary>
/// Exception used to log version-check failures; both constructors prefix the message with
/// CODE_ERROR and a colon.
/// </summary>
public class CheckGameVersionException : Exception
{
    public static string CODE_ERROR = "CHECK_GAME_VERSION_ERROR";

    public CheckGameVersionException (string message) : base (CODE_ERROR + ":" + message)
	{
	}
	
	
    public CheckGameVersionException (string message, Exception inner) : base (CODE_ERROR + ":" + message, inner)
	{
	}
}
