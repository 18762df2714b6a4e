/*
 * Shows the pause menu while Escape is held. On a button signal from the chain, Confirm quits the
 * application and Cancel hides the menu.
 */
using UnityEngine;
using Svelto.SignalChain;

public sealed class SetupSplashScreenPauseMenu : MonoBehaviour, IChainListener
{
	public GameObject pauseMenuObject;

	void Update()
	{
	    if (Input.GetKey (KeyCode.Escape)) 
	        pauseMenuObject.SetActive(true);
	    
	}

	public void Listen(object signal)
	{
	    if (signal is ButtonType)
	    {
	        var command = (ButtonType) signal;

	        if (command == ButtonType.Confirm)
	            Application.Quit();

	        if(command == ButtonType.Cancel)
	            pauseMenuObject.SetActive(false);
	    }

	}
}
