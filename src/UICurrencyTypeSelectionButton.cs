/*
 * Turns a popup list selection into a RealMoneyCurrency and sends it down the listener's signal
 * chain.
 */
using System;
using UnityEngine;
using Svelto.IoC;
using Svelto.ObserverPattern;
using Svelto.SignalChain;

public sealed class UICurrencyTypeSelectionButton : MonoBehaviour
{
	public Transform listener;

	private UIPopupList _uiPopupCurrencyTypeSelect;

	private void Awake()
	{
		this._uiPopupCurrencyTypeSelect = base.GetComponent<UIPopupList>();
	}

	public void OnValueChange()
	{
		// The currency is the item's index in the list, so the popup items must follow the enum's
		// order.
		RealMoneyCurrency currency = (RealMoneyCurrency)this._uiPopupCurrencyTypeSelect.items.IndexOf(this._uiPopupCurrencyTypeSelect.value);
		new SignalChain(this.listener).Send(currency);
	}
}
