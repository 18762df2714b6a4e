/*
 * Drives robot shop transactions from prompt to server reply. BeginTransaction stores the pending
 * transaction and waits for the wallet's next change, and the balances it reports decide between a
 * confirmation dialog and a not-enough-funds dialog. The view's confirm event then sends the
 * matching server request, while its renew, purchase and close events replace the pending
 * transaction and start again. Replies clear the pending inventory flag, call the registered
 * listeners (a rental's reply then reloads the wallet it was paid from) and end the loading
 * state, and failures show an error window. Every handler reads the
 * single pendingTransaction field, so a new BeginTransaction replaces whatever was in progress.
 */
using Mothership;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.ServiceLayer;
using System;

internal sealed class TransactionService
{
	/// <summary>
	/// The one transaction in progress; every dialog handler and server reply reads it, so
	/// BeginTransaction must have set it before the view raises any event.
	/// </summary>
	private RobotShopTransaction pendingTransaction;

	private RobotShopTransactionView dialogs;

	/// <summary>
	/// These listener chains are built with Delegate.Combine and stay null until a listener is
	/// added or after the last one is removed, which is why each call site checks for null.
	/// </summary>
	private Action<RecordEntry, PurchaseRobotResponse> onPurchaseSuccessAction;

	private Action<RobotRecord, TransactionResult> onRentSuccessAction;

	private Action onRobotDeletedAction;

	[Inject]
	internal IWallet Wallet
	{
		private get;
		set;
	}

	[Inject]
	internal IServiceRequestFactory ServiceRequestFactory
	{
		private get;
		set;
	}

	[Inject]
	internal GuiScreenController ScreenManager
	{
		private get;
		set;
	}

	[Inject]
	internal IGameObjectFactory GameObjectFactory
	{
		private get;
		set;
	}

	[Inject]
	internal RobotShopLoadingPresenter LoadingPresenter
	{
		private get;
		set;
	}

	[Inject]
	internal GarageController LoadingIndicator
	{
		get;
		set;
	}

	internal void AddPurchaseCompletedListener(Action<RecordEntry, PurchaseRobotResponse> action)
	{
		onPurchaseSuccessAction = (Action<RecordEntry, PurchaseRobotResponse>)Delegate.Combine(onPurchaseSuccessAction, action);
	}

	internal void RemovePurchaseCompletedListener(Action<RecordEntry, PurchaseRobotResponse> action)
	{
		onPurchaseSuccessAction = (Action<RecordEntry, PurchaseRobotResponse>)Delegate.Remove(onPurchaseSuccessAction, action);
	}

	internal void AddRentCompletedListener(Action<RobotRecord, TransactionResult> action)
	{
		onRentSuccessAction = (Action<RobotRecord, TransactionResult>)Delegate.Combine(onRentSuccessAction, action);
	}

	internal void RemoveRentCompletedListener(Action<RobotRecord, TransactionResult> action)
	{
		onRentSuccessAction = (Action<RobotRecord, TransactionResult>)Delegate.Remove(onRentSuccessAction, action);
	}

	internal void AddDeleteRentalCompletedListener(Action action)
	{
		onRobotDeletedAction = (Action)Delegate.Combine(onRobotDeletedAction, action);
	}

	internal void RemoveDeleteRentalCompletedListener(Action action)
	{
		onRobotDeletedAction = (Action)Delegate.Remove(onRobotDeletedAction, action);
	}

	/// <summary>
	/// Must run before BeginTransaction, because the wallet callback and every handler use the
	/// dialogs field set here.
	/// </summary>
	public void BindView(RobotShopTransactionView dialogsView)
	{
		dialogs = dialogsView;
		dialogsView.OnConfirmEvent += TransactionConfirmed;
		dialogsView.OnCancelEvent += delegate
		{
			dialogs.CloseAllDialogs();
		};
		// Closing the rental-expired dialog starts a DeleteRental transaction for the same robot,
		// so the expired rental is offered for deletion; closing any other dialog only closes it.
		dialogsView.OnCloseEvent += delegate
		{
			dialogs.CloseAllDialogs();
			if (pendingTransaction.TransactionType() == RobotShopTransactionType.RentalExpired)
			{
				dialogs.CloseAllDialogs();
				RobotShopTransaction transaction = new RobotShopTransaction(RobotShopTransactionType.DeleteRental, pendingTransaction.Answer(), default(DateTime));
				BeginTransaction(transaction);
			}
		};
		dialogsView.OnRenewEvent += OnPromptRenew;
		dialogsView.OnPurchaseEvent += OnPromptPurchase;
	}

	/// <summary>
	/// Shows nothing by itself; the dialog appears only when the wallet reports its next change,
	/// which hands OnWalletChanged the balances to check the price against.
	/// </summary>
	public void BeginTransaction(RobotShopTransaction transaction)
	{
		pendingTransaction = transaction;
		Wallet.AddWalletChangedListener(OnWalletChanged);
	}

	private void OnWalletChanged(uint oldBalance, uint newBalance)
	{
		// Unsubscribes first so each BeginTransaction gets exactly one wallet callback.
		Wallet.RemoveWalletChangedListener(OnWalletChanged);
		switch (pendingTransaction.TransactionType())
		{
		case RobotShopTransactionType.PurchaseFastTrack:
		case RobotShopTransactionType.PurchaseCommunity:
		{
			uint num = 0u;
			// Fast-track takes the value from the pending item, while community purchase uses the
			// parent's buy price plus the answer's capacity, e.g. buy price 100 and capacity 20
			// gives 120.
			num = ((pendingTransaction.TransactionType() != RobotShopTransactionType.PurchaseFastTrack) ? (pendingTransaction.Answer().GetParent().Value3 + pendingTransaction.Answer().GetCapacity()) : pendingTransaction.Item().GetTypeId());
			// The check is against the new balance and is inclusive: a price of 120 with a balance
			// of 120 takes the not-enough-money branch.
			if (num >= newBalance)
			{
				dialogs.ShowNotEnoughMoneyDialog(num);
			}
			else
			{
				dialogs.ShowBuyConfirmationDialog(num);
			}
			break;
		}
		case RobotShopTransactionType.Rent:
		{
			uint rentPrice = pendingTransaction.Answer().GetParent().Value2;
			// Rent and renew check the rent price against the old balance instead, again
			// inclusively.
			if (rentPrice >= oldBalance)
			{
				dialogs.ShowNotEnoughRPDialog(rentPrice);
			}
			else
			{
				dialogs.ShowRentConfirmationDialog(rentPrice);
			}
			break;
		}
		case RobotShopTransactionType.Renew:
		{
			uint renewPrice = pendingTransaction.Answer().GetParent().Value2;
			if (renewPrice >= oldBalance)
			{
				dialogs.ShowNotEnoughRPDialog(renewPrice);
			}
			else
			{
				dialogs.ShowRentRenewConfirmationDialog(renewPrice);
			}
			break;
		}
		// Only shows the dialog; its renew, purchase and close events chain into the follow-up
		// transactions.
		case RobotShopTransactionType.RentalExpired:
			dialogs.ShowRentalExpiredDialog(pendingTransaction.Answer().IsLocked(), pendingTransaction.Answer().IsVisible(), pendingTransaction.Answer().GetCreated());
			break;
		case RobotShopTransactionType.DeleteRental:
			dialogs.ShowDeleteRentalDialog(pendingTransaction.Timestamp());
			break;
		}
	}

	/// <summary>
	/// Closes the dialogs and sends the request for the pending type; RentalExpired has no case
	/// here, so confirming it sends nothing.
	/// </summary>
	private void TransactionConfirmed()
	{
		dialogs.CloseAllDialogs();
		switch (pendingTransaction.TransactionType())
		{
		case RobotShopTransactionType.PurchaseFastTrack:
		{
			// Fast-track sends the item id and reports back through OnPurchaseResponse.
			PurchaseRobotRequest fastTrackRequest = ServiceRequestFactory.Create<PurchaseRobotRequest, uint>(pendingTransaction.Item().GetId());
			fastTrackRequest.SetAnswer(new ServiceAnswer<PurchaseRobotResponse>(OnPurchaseResponse, OnFailure));
			fastTrackRequest.Execute();
			LoadingPresenter.NotifyLoading();
			break;
		}
		case RobotShopTransactionType.Rent:
		case RobotShopTransactionType.Renew:
		case RobotShopTransactionType.PurchaseCommunity:
		{
			LoadingIndicator.ShowLoadingScreen();
			// Rent, renew and community purchase share one request; the state carries the type so
			// the reply can tell them apart, and the answer's id names the robot.
			RobotShopTransactionState transactionState = new RobotShopTransactionState();
			transactionState.SetTransactionType(pendingTransaction.TransactionType());
			transactionState.SetTransactionId(pendingTransaction.Answer().GetId());
			IRentalBotPurchaseRequest rentRequest = ServiceRequestFactory.Create<IRentalBotPurchaseRequest, RobotShopTransactionState>(transactionState);
			rentRequest.SetAnswer(new ServiceAnswer<TransactionResult>(delegate(TransactionResult result)
			{
				OnRentResponse(result);
			}, OnFailure));
			rentRequest.Execute();
			// Each NotifyLoading is matched by the NotifyLoadingDone that every success and
			// failure handler calls.
			LoadingPresenter.NotifyLoading();
			break;
		}
		case RobotShopTransactionType.DeleteRental:
		{
			LoadingIndicator.ShowLoadingScreen();
			uint robotId = pendingTransaction.Answer().GetId();
			DeleteRentalRequest deleteRentalRequest = ServiceRequestFactory.Create<DeleteRentalRequest, uint>(robotId);
			deleteRentalRequest.SetAnswer(new ServiceAnswer<uint>(delegate
			{
				// On a successful delete, clears the pending inventory flag, tells the delete
				// listeners and ends loading.
				ScreenManager.SetPendingInventoryChanged(false);
				if (onRobotDeletedAction != null)
				{
					onRobotDeletedAction();
				}
				LoadingPresenter.NotifyLoadingDone();
			}, OnFailure));
			deleteRentalRequest.Execute();
			LoadingPresenter.NotifyLoading();
			break;
		}
		}
	}

	/// <summary>
	/// Reuses the robot from the current answer and restarts the wallet check as a renewal;
	/// OnPromptPurchase does the same as a community purchase.
	/// </summary>
	private void OnPromptRenew()
	{
		dialogs.CloseAllDialogs();
		RobotShopTransaction transaction = new RobotShopTransaction(RobotShopTransactionType.Renew, pendingTransaction.Answer(), default(DateTime));
		BeginTransaction(transaction);
	}

	private void OnPromptPurchase()
	{
		dialogs.CloseAllDialogs();
		RobotShopTransaction transaction = new RobotShopTransaction(RobotShopTransactionType.PurchaseCommunity, pendingTransaction.Answer(), default(DateTime));
		BeginTransaction(transaction);
	}

	/// <summary>
	/// Shared failure path for every request: hides the loading screen, shows the standard error
	/// and ends the loading state.
	/// </summary>
	private void OnFailure(ServiceBehaviour behaviour)
	{
		LoadingIndicator.HideLoadingScreen();
		ErrorWindow.ShowStandardErrorWindow(behaviour);
		LoadingPresenter.NotifyLoadingDone();
	}

	private void OnPurchaseResponse(PurchaseRobotResponse purchaseEvent)
	{
		ScreenManager.SetPendingInventoryChanged(false);
		if (onPurchaseSuccessAction != null)
		{
			onPurchaseSuccessAction(pendingTransaction.Item(), purchaseEvent);
		}
		LoadingPresenter.NotifyLoadingDone();
	}

	private void OnRentResponse(TransactionResult result)
	{
		// Error code 0 means success; any other code leads to the error window.
		if (result.GetErrorCode() == 0)
		{
			ScreenManager.SetPendingInventoryChanged(false);
			if (onRentSuccessAction != null)
			{
				onRentSuccessAction(pendingTransaction.Answer(), result);
			}
			Wallet.RefreshBalance();
		}
		else
		{
			LoadingIndicator.HideLoadingScreen();
			// Generic title and body, replaced below for the codes that have their own localized
			// text; unknown codes keep the generic text.
			string title = StringResolver.ResolveString(85276576);
			string body = StringResolver.ResolveString(85275572);
			switch (result.GetErrorCode())
			{
			case ServiceErrorCode.AlreadyRented:
				title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.ROBOT_ALREADY_RENTED);
				body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.ROBOT_ALREADY_RENTED);
				break;
			case ServiceErrorCode.NotRentedTo:
				title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.ROBOT_NOT_RENTED);
				body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.ROBOT_NOT_RENTED);
				break;
			case ServiceErrorCode.InsufficientFunds:
				// The message depends on the transaction type carried by the result, not by
				// pendingTransaction: a community purchase gets the GC text, rent or renew the RP
				// text.
				if (result.GetTransactionType() == RobotShopTransactionType.PurchaseCommunity)
				{
					title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.NOT_ENOUGH_GC);
					body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.NOT_ENOUGH_GC);
				}
				else
				{
					title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.NOT_ENOUGH_RP);
					body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.NOT_ENOUGH_RP);
				}
				break;
			case ServiceErrorCode.LevelTooLow:
				title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.LEVEL_TOO_LOW);
				body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LEVEL_TOO_LOW);
				break;
			}
			ErrorWindow.ShowErrorWindow(new GenericErrorData(title, body, StringResolver.ResolveString(85283662), delegate
			{
			}), true);
		}
		// Ends the loading state on both branches.
		LoadingPresenter.NotifyLoadingDone();
	}
}
