/*
 * Real-money purchase contract: set the currency, purchase through a cash service, confirm or
 * cancel with callbacks, apply the result to a session, or reset.
 */
#region Using Directives

using System;

#endregion


internal interface IRealMoneyPurchaseHandler
{
	void ConfirmPurchase(Action onConfirmed);
	void CancelPurchase(Action onCancelled);
	void Reset();
	void Purchase(IGalaxyCashService galaxyCashService);
	void ApplyPurchase(PlayerSession session);
	void SetCurrency(RealMoneyCurrency currency);
}
