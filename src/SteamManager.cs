/*
 * Lazily creates a static singleton that starts Steamworks. The first Instance call builds the
 * object and calls SteamAPI.Init. If that succeeds and the user is logged on, it moves overlay
 * notifications to the top left and makes sure a persistent named GameObject carries a SteamCore
 * component. IsReady requires both static flags.
 */
using UnityEngine;
using Steamworks;


internal sealed class SteamManager
{
	private static SteamManager _instance;
	private static bool _initialised;
	private static bool _loggedOn;

    public SteamManager()
    {
    }

    public static SteamManager Instance ()
    {
	if (_instance == null) {
            Initialise();
	}
	return _instance;
    }

    public bool IsReady ()
    {
        return (_initialised && _loggedOn);
    }

    private static void Initialise ()
    {
        // The instance is assigned before Init runs, so a failed start is never retried, and later
        // Instance calls return an object whose IsReady stays false.
        _instance = new SteamManager ();
        _initialised = SteamAPI.Init();
	if (_initialised) {
            _loggedOn = SteamUser.BLoggedOn();
	    if (_loggedOn) 
	    {
                SteamUtils.SetOverlayNotificationPosition(ENotificationPosition.k_EPositionTopLeft);
                GameObject steamObject = GameObject.Find(StringResolver.ResolveString(85239790));
                // An existing object with that name is reused, and the component is added only if
                // it is missing, so neither is duplicated.
                if (steamObject == null) 
	        {
                    steamObject = new GameObject (StringResolver.ResolveString(85239790));
                    Object.DontDestroyOnLoad(steamObject);
                }
                if (steamObject.GetComponent< SteamCore>() == null) 
	        {
                    steamObject.AddComponent< SteamCore>();
                }
            }
            else 
            { 
                Utility.Console.Log(StringResolver.ResolveString(85239709)); 
            }
        }
        else 
        { 
            Utility.Console.Log(StringResolver.ResolveString(85239740)); 
        }
    }
}
