/*
 * Hides this GameObject when a signal chain delivers ButtonType.Close and ignores any other
 * object.
 */
using UnityEngine;
using Svelto.SignalChain;

public class CloseWindowListener : MonoBehaviour, IChainListener
{
	public void Listen(object obj){
		if (!(obj is ButtonType))
			return;
		ButtonType button = (ButtonType)obj;
		if (button == ButtonType.Close)
			gameObject.SetActive (false);
	}
}
