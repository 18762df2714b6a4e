/*
 * On click, sends the configured bundle index through a signal chain built on the listener
 * transform.
 */
using UnityEngine;
using Svelto.IoC;
using Svelto.ObserverPattern;
using Svelto.SignalChain;

public sealed class UICurrencyBundleSelectionButton : MonoBehaviour
{
	public Transform listener;

	public int bundleArrayIndex;

	private void Start()
	{
	}

	public void OnClick()
	{
		new SignalChain(this.listener).Send(this.bundleArrayIndex);
	}
}
