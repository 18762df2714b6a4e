/*
 * Forwards the application quit event to a QuitGuard set through SetController. It calls TryQuit
 * normally, or InvokeQuitActions once the static finalQuit flag is true, and does nothing without
 * a controller.
 */
using UnityEngine;


public sealed class QuitListener : MonoBehaviour
{
	#region Quit and Record
	private QuitGuard quitGuard;

	public static bool finalQuit = false;
	#endregion

	internal void SetController(QuitGuard controller)
	{
		this.quitGuard = controller;
	}

	private QuitGuard GetController()
	{
		return this.quitGuard;
	}

	void Start()
	{
		Utility.Console.Log("QuitListener.Start");
	}

	void OnApplicationQuit()
	{
		Utility.Console.Log("QuitListener.OnApplicationQuit");

		if(GetController() != null)
		{
			if(!finalQuit) {
				GetController().TryQuit();
			} else {
				GetController().InvokeQuitActions();
			}	
		}
	}
}
