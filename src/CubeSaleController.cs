/*
 * Keeps a cart of pending cube purchases and sales, checks it against the wallet balance and the
 * owned cubes, and sends it to the server as one transaction. Per cube type, a purchase holds a
 * soft-currency count in FirstId and a hard-currency count in SecondId, while a sale uses only
 * FirstId. OnDependenciesInjected has to run first so that the cached balance and the sell scale
 * follow wallet and catalog updates. ConfirmTransaction packs each type's counts into one uint,
 * SendTransaction shows a loading screen and posts the request, and on success
 * ApplyTransactionResult updates the wallet and the inventory, clears the cart and notifies
 * listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Mothership;
using Svelto.ServiceLayer;
using Svelto.Factories;
using Svelto.ObserversPlus;
using Svelto.IoC;

/// <summary>
/// Handles buy/sell cart. Has information about how much credits the player has before sending purchase to server
/// </summary>
internal sealed class CubeSaleController : ComponentBase2
{
	/// <summary>
	/// Starts as an empty delegate, so Invoke in ApplyTransactionResult works even when no listener
	/// was added.
	/// </summary>
	System.Action onTransactionCompleted = delegate {};

	
	public CubeSaleController()
	{
		currentBalance = default(Balance);
		purchases = new System.Collections.Generic.Dictionary<CubeTypeID, NetworkIdPair>();
		sales = new System.Collections.Generic.Dictionary<CubeTypeID, NetworkIdPair>();
	}

    /// <summary>
    /// Synchronized locks on this instance, so concurrent add and remove calls cannot lose each
    /// other's changes to the delegate.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCompletedListener(System.Action listener)
    {
        onTransactionCompleted += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCompletedListener(System.Action listener)
    {
        onTransactionCompleted -= listener;
    }

    [Svelto.IoC.Inject]
    public ICubeCatalog CubeCatalog { private get => cubeCatalog; set => cubeCatalog = value; }
    [Svelto.IoC.Inject]
    public Mothership.IWallet Wallet { private get => wallet; set => wallet = value; }
    [Svelto.IoC.Inject]
    public ICubeDepotData CubeDepot { private get => cubeDepot; set => cubeDepot = value; }
    [Svelto.IoC.Inject]
    public ICubeInventory CubeStorage { private get => cubeStorage; set => cubeStorage = value; }
    [Svelto.IoC.Inject]
    public Svelto.ServiceLayer.IServiceRequestFactory ServiceRequestFactory { private get => serviceRequestFactory; set => serviceRequestFactory = value; }
    [Svelto.IoC.Inject]
    internal Svelto.Factories.IGameObjectFactory GameObjectFactory { private get => gameObjectFactory; set => gameObjectFactory = value; }

    public IEnumerable<CubeTypeID> GetBoughtCubeTypes()
	{
		return purchases.Keys;
	}
	public IEnumerable<CubeTypeID> GetSoldCubeTypes()
	{
		return sales.Keys;
	}

	/// <summary>
	/// The wallet listener keeps currentBalance current for CanAffordTransaction; before any wallet
	/// callback it holds the default balance set in the constructor. sellScale is copied only once
	/// the depot's catalog is loaded; until then it is 0, so GetSellPrice returns 0 for every cube
	/// type.
	/// </summary>
	public void OnDependenciesInjected()
	{
		Wallet.AddWalletChangedListener(delegate(uint softCurrency, uint hardCurrency)
		{
			currentBalance = new Balance(softCurrency, hardCurrency);
		});
		CubeDepot.RunWhenCatalogLoaded = delegate
		{
			sellScale = CubeDepot.sellScale;
		};
	}

	/// <summary>
	/// A positive amount adds cubes and a negative one removes them, for the one currency given.
	/// The entry is created on first use and removed once both of the pair's counts are zero.
	/// </summary>
	public void AddPendingPurchase(CubeTypeID cubeType, int amount, CurrencyType currency)
	{
		if (!this.HasPurchase(cubeType))
		{
			purchases.Add(cubeType, new NetworkIdPair());
		}
		NetworkIdPair pair = purchases[cubeType];
		if (currency == CurrencyType.SC)
		{
			this.AdjustAmount(ref pair.FirstId, amount);
		}
		else
		{
			this.AdjustAmount(ref pair.SecondId, amount);
		}
		if (pair.FirstId <= 0u && pair.SecondId <= 0u)
		{
			purchases.Remove(cubeType);
		}
	}

	public void AddPendingSale(CubeTypeID cubeType, int amount)
	{
		if (!this.HasSale(cubeType))
		{
			sales.Add(cubeType, new NetworkIdPair());
		}
		NetworkIdPair pair = sales[cubeType];
		this.AdjustSaleAmount(ref pair.FirstId, amount);
		if (pair.FirstId <= 0u)
		{
			sales.Remove(cubeType);
		}
	}

	/// <summary>
	/// Positive deltas are added directly. Negative deltas are applied in signed arithmetic and
	/// clamped at zero so the unsigned count cannot wrap: for example, 3 + (-5) = -2 becomes 0.
	/// </summary>
	private void AdjustAmount(ref uint amount, int delta)
	{
		if (delta > 0)
		{
			amount += (uint)delta;
		}
		else
		{
            int result = (int)amount + delta;
            amount = (uint)Mathf.Clamp(result, 0, result);
        }
	}

	/// <summary>
	/// Behaves exactly like AdjustAmount and is used for sale counts.
	/// </summary>
	private void AdjustSaleAmount(ref uint amount, int delta)
	{
		if (delta > 0)
		{
			amount += (uint)delta;
		}
		else
		{
            int result = (int)amount + delta;
            amount = (uint)Mathf.Clamp(result, 0, result);
        }
	}

	/// <summary>
	/// Sums item counts, not prices. SellSC totals the sold counts, SC the soft-currency purchase
	/// counts and HC the hard-currency purchase counts; any other currency value yields 0.
	/// </summary>
	public uint GetPendingTotal(CurrencyType currency)
	{
		uint total = 0u;
		if (currency == CurrencyType.SellSC)
		{
			foreach (NetworkIdPair sale in sales.Values)
			{
				total += sale.FirstId;
			}
		}
		else
		{
			foreach (NetworkIdPair purchase in purchases.Values)
			{
				if (currency == CurrencyType.SC)
				{
					total += purchase.FirstId;
				}
				if (currency == CurrencyType.HC)
				{
					total += purchase.SecondId;
				}
			}
		}
		return total;
	}

	/// <summary>
	/// Returns a new empty pair when the type is not in the cart, instead of throwing
	/// KeyNotFoundException.
	/// </summary>
	public NetworkIdPair GetPurchase(CubeTypeID cubeType)
	{
		if (this.HasPurchase(cubeType))
		{
			return purchases[cubeType];
		}
		return new NetworkIdPair();
	}

	public NetworkIdPair GetSale(CubeTypeID cubeType)
	{
		if (this.HasSale(cubeType))
		{
			return sales[cubeType];
		}
		return new NetworkIdPair();
	}

	/// <summary>
	/// Nothing is sent, and onSuccess is never called, when the cart is empty, when it is
	/// unaffordable, or when a pending sale exceeds the owned cubes.
	/// </summary>
	public void ConfirmTransaction(System.Action onSuccess)
	{
		if (purchases.Keys.Count > 0 || sales.Keys.Count > 0)
		{
			bool canSellAll = true;
			foreach (CubeTypeID soldType in sales.Keys)
			{
				// An amount of 0 checks only that the pending sale count for this type does not
				// exceed the number of cubes owned.
				if (!this.CanSellCount(soldType, 0))
				{
					canSellAll = false;
					break;
				}
			}
			if (this.CanAffordTransaction() && canSellAll)
			{
				Dictionary<uint, uint> dictionary = new Dictionary<uint, uint>();
				// Builds the union of purchased and sold types, so a type that is in both carts
				// yields a single packed entry.
				List<CubeTypeID> list = new List<CubeTypeID>(purchases.Keys);
				foreach (CubeTypeID soldType in sales.Keys)
				{
					if (!list.Contains(soldType))
					{
						list.Add(soldType);
					}
				}
				foreach (CubeTypeID cubeType in list)
				{
					// Layout: soft purchase count in bits 0-9, hard purchase count in bits 10-19,
					// sale count from bit 20. For example, 3 soft, 2 hard and 5 sold give 3 | 2048
					// | 5242880 = 5244931. A 10-bit field holds at most 1023, and callers that use
					// CanAddToCart keep each count below 1000.
					uint packed = 0u;
					if (purchases.ContainsKey(cubeType))
					{
						packed |= this.PackPurchase(purchases[cubeType]);
					}
					if (sales.ContainsKey(cubeType))
					{
						packed |= sales[cubeType].FirstId << 20;
					}
					dictionary.Add(cubeType.ID, packed);
				}
				this.SendTransaction(onSuccess, dictionary);
			}
		}
	}

	/// <summary>
	/// Shows a loading screen, then posts the packed table. The answer carries the new soft and
	/// hard balance in keys[0] and keys[1], and a map keyed by cube type id in valueMap.
	/// </summary>
	private void SendTransaction(System.Action onSuccess, Dictionary<uint, uint> transaction)
	{
		// Kept in a field so that ApplyTransactionResult or the error handlers can destroy it
		// later.
		this.loadingScreen = this.GameObjectFactory.Build(StringResolver.ResolveString(85320435));
		this.loadingScreen.name = StringResolver.ResolveString(85315239);
		this.loadingScreen.SetActive(true);
		this.loadingScreen.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize("LOC_SP_LOADING_01");
		var factory = this.ServiceRequestFactory.Create<TransactionRequest, Dictionary<uint, uint>>(transaction);
		factory.SetAnswer(new ServiceAnswer<LookupTableData>(delegate(LookupTableData answer)
        {
            // Any exception while applying the result is logged and shown through the fatal
            // dialog, whose action quits the application; onSuccess is then skipped.
            try
            {
                this.ApplyTransactionResult(new Balance(answer.keys[0], answer.keys[1]), answer.valueMap);
            }
            catch (Exception ex)
            {
                Utility.Console.LogError("Buying error: " + ex.Message);
                Utility.Console.LogError(ex.StackTrace);
                ServiceBehaviour errorBehaviour = new ServiceBehaviour(ServerOperationCode.SERIOUS_BUYING_ERROR);
                this.ShowFatalError(errorBehaviour);
                return;
            }
            onSuccess();
        }, delegate (ServiceBehaviour behaviour)
        {
            // A failed request shows the retry dialog instead of calling onSuccess.
            this.ShowRetryError(behaviour, StringResolver.ResolveString(85313859));
        }));
        factory.Execute();
	}

	/// <summary>
	/// Because &lt;&lt; binds tighter than |, this is FirstId | (SecondId &lt;&lt; 10): the soft
	/// count in the low 10 bits and the hard count above it.
	/// </summary>
	private uint PackPurchase(NetworkIdPair pair)
	{
		return pair.FirstId | pair.SecondId << 10;
	}

	/// <summary>
	/// For each entry in the server's map, calls RemoveCubes with the cube type and value and logs
	/// analytics. LogTransaction reads purchases and sales, so the loop has to run before the cart
	/// is cleared.
	/// </summary>
	private void ApplyTransactionResult(Balance balance, Dictionary<uint, uint> newStackSizes)
	{
		UnityEngine.Object.Destroy(this.loadingScreen);
		this.Wallet.SetBalance(balance);
		foreach (KeyValuePair<uint, uint> stack in newStackSizes)
		{
			CubeStorage.RemoveCubes((CubeTypeID)stack.Key, stack.Value);
			LogTransaction(stack.Key);
        }
		purchases.Clear();
		sales.Clear();
		onTransactionCompleted.Invoke();
		AnalyticsEvents.LogMatchEvent();
	}

	/// <summary>
	/// Destroys the loading screen and opens an error window. Its main action rebuilds the loading
	/// screen before running the behaviour's main action, so a retry shows progress again.
	/// </summary>
	void ShowRetryError(ServiceBehaviour errorBehaviour, string dialogueTitle)
	{
		UnityEngine.Object.Destroy(this.loadingScreen);
		ErrorWindow.ShowErrorWindow(new GenericErrorData(errorBehaviour.errorTitle, errorBehaviour.errorBody, dialogueTitle, errorBehaviour.alternativeText, delegate
		{
			this.loadingScreen = this.GameObjectFactory.Build(StringResolver.ResolveString(85320435));
			this.loadingScreen.name = StringResolver.ResolveString(85315298);
			this.loadingScreen.SetActive(true);
			this.loadingScreen.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize("LOC_SP_LOADING_01");
			errorBehaviour.MainBehaviour();
		}, errorBehaviour.Alternative), true);
	}

	/// <summary>
	/// Destroys the loading screen and opens an error window whose action quits the application.
	/// </summary>
	private void ShowFatalError(ServiceBehaviour errorBehaviour)
	{
		UnityEngine.Object.Destroy(this.loadingScreen);
		ErrorWindow.ShowErrorWindow(new GenericErrorData(errorBehaviour.errorTitle, errorBehaviour.errorBody, LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85313919)), delegate
		{
			ApplicationQuitter.QuitApplication();
		}), true);
	}

	/// <summary>
	/// Logs analytics per cube type from the still-filled cart. Soft purchases log their count;
	/// hard purchases log their count and total hard cost, for example 4 cubes at 25 each logs 4
	/// and 100; sales log count times sell price.
	/// </summary>
	private void LogTransaction(uint cubeId)
	{
		if (purchases.ContainsKey((CubeTypeID)cubeId))
		{
			NetworkIdPair purchase = purchases[(CubeTypeID)cubeId];
			CubeTypeData cubeTypeData = this.CubeCatalog.CubeTypeDataOf((CubeTypeID)cubeId);
			string name = cubeTypeData.name;
			Balance depotData = this.CubeDepot.GetDepotData((CubeTypeID)cubeId);
			Balance balance = default(Balance);
			balance.softCurrency = purchase.FirstId * depotData.softCurrency;
			balance.hardCurrency = purchase.SecondId * depotData.hardCurrency;
			if (purchase.FirstId > 0u)
			{
				AnalyticsEvents.LogTaggedCount(name, purchase.FirstId);
			}
			if (purchase.SecondId > 0u)
			{
				AnalyticsEvents.LogTaggedTriple(name, purchase.SecondId, balance.hardCurrency);
			}
		}
		if (sales.ContainsKey((CubeTypeID)cubeId))
		{
			NetworkIdPair sale = sales[(CubeTypeID)cubeId];
			AnalyticsEvents.LogXpGained(this.GetSellPrice((CubeTypeID)cubeId) * sale.FirstId);
		}
	}

	/// <summary>
	/// Total cart cost: each type's counts multiplied by its depot unit prices. For example, 2 soft
	/// at 150 and 1 hard at 30 give a balance of (300, 30).
	/// </summary>
	public Balance GetPurchaseBalance()
	{
		Balance balance = new Balance(0u, 0u);
		foreach (CubeTypeID cubeType in purchases.Keys)
		{
			balance.softCurrency += purchases[cubeType].FirstId * this.CubeDepot.GetDepotData(cubeType).softCurrency;
			balance.hardCurrency += purchases[cubeType].SecondId * this.CubeDepot.GetDepotData(cubeType).hardCurrency;
		}
		return balance;
	}

	/// <summary>
	/// Soft currency earned from all pending sales, each priced at the rounded-up sell price.
	/// </summary>
	public uint GetSaleTotal()
	{
		uint total = 0u;
		foreach (CubeTypeID cubeType in sales.Keys)
		{
			total += sales[cubeType].FirstId * this.GetSellPrice(cubeType);
		}
		return total;
	}

	/// <summary>
	/// Sell price is the buy price times sellScale, rounded up: for example, 150 at 0.25 = 37.5
	/// gives 38. The unrounded buy price is also returned through the out parameter.
	/// </summary>
	public uint GetSellPrice(CubeTypeID cubeType, out uint buyPrice)
	{
		buyPrice = this.CubeDepot.GetDepotData(cubeType).softCurrency;
		return (uint)Mathf.CeilToInt(buyPrice * this.sellScale);
	}

	public uint GetSellPrice(CubeTypeID cubeType)
	{
		uint buyPrice = this.CubeDepot.GetDepotData(cubeType).softCurrency;
		return (uint)Mathf.CeilToInt(buyPrice * this.sellScale);
	}

	/// <summary>
	/// Sale income counts toward the soft-currency cost, but hard currency has to be covered by the
	/// balance alone. For example, a balance of 100 soft plus 50 from sales covers purchases of
	/// 140.
	/// </summary>
	public bool CanAffordTransaction()
	{
		Balance cost = new Balance(0u, 0u);
		Balance income = new Balance(0u, 0u);
		foreach (KeyValuePair<CubeTypeID, NetworkIdPair> purchase in purchases)
		{
			Balance depotData = this.CubeDepot.GetDepotData(purchase.Key);
			cost.softCurrency += purchase.Value.FirstId * depotData.softCurrency;
			cost.hardCurrency += purchase.Value.SecondId * depotData.hardCurrency;
		}
		foreach (KeyValuePair<CubeTypeID, NetworkIdPair> sale in sales)
		{
			income.softCurrency += sale.Value.FirstId * this.GetSellPrice(sale.Key);
		}
		return currentBalance.softCurrency + income.softCurrency >= cost.softCurrency && currentBalance.hardCurrency >= cost.hardCurrency;
	}

	/// <summary>
	/// Keeps each pending count below 1000 per cube type and currency; a type not yet in the
	/// relevant cart is accepted whatever numberToAdd is. For example, 995 pending plus 5 makes
	/// 1000, which is rejected, while plus 4 is accepted.
	/// </summary>
	public bool CanAddToCart(AddCartButtonData data)
	{
		CubeTypeID cubeType = data.cubeType;
		if (data.currencyType == CurrencyType.SellSC)
		{
			if (!sales.ContainsKey(cubeType))
			{
				return true;
			}
			return (long)((ulong)sales[cubeType].FirstId + (ulong)data.numberToAdd) < 1000L;
		}
		else
		{
			if (!purchases.ContainsKey(cubeType))
			{
				return true;
			}
			if (data.currencyType == CurrencyType.SC)
			{
				return (long)((ulong)purchases[cubeType].FirstId + (ulong)data.numberToAdd) < 1000L;
			}
			return (long)((ulong)purchases[cubeType].SecondId + (ulong)data.numberToAdd) < 1000L;
		}
	}

	/// <summary>
	/// Negative amounts are always allowed. Otherwise the owned cubes must cover the pending sales
	/// plus the new amount: owning 10 with 7 pending, adding 3 is allowed and adding 4 is not.
	/// </summary>
	public bool CanSellCount(CubeTypeID cubeType, int amount)
	{
		if (amount < 0)
		{
			return true;
		}
		uint pendingSales = 0u;
		if (sales.ContainsKey(cubeType))
		{
			pendingSales = sales[cubeType].FirstId;
		}
		int ownedCount = (int)this.CubeStorage.GetCubeCount(cubeType);
		return ownedCount >= (long)((ulong)pendingSales + (ulong)((long)amount));
	}

	public bool HasPurchase(CubeTypeID cubeType)
	{
		return purchases.ContainsKey(cubeType);
	}

	public bool HasSale(CubeTypeID cubeType)
	{
		return sales.ContainsKey(cubeType);
	}

    public UnityEngine.Color PrimaryColor;
    public UnityEngine.Color SecondaryColor;

    /// <summary>
    /// Cart entries keyed by cube type; purchases use FirstId for the soft count and SecondId for
    /// the hard count, and sales use FirstId only.
    /// </summary>
    private Dictionary<CubeTypeID, NetworkIdPair> purchases;
	private Dictionary<CubeTypeID, NetworkIdPair> sales;
	/// <summary>
	/// Last balance reported by the wallet listener.
	/// </summary>
	private Balance currentBalance;
	private UnityEngine.GameObject loadingScreen;
	/// <summary>
	/// Fraction of the buy price paid on a sale; copied from the depot once its catalog loads.
	/// </summary>
	private float sellScale;
	private ICubeCatalog cubeCatalog;
	private Mothership.IWallet wallet;
	private ICubeDepotData cubeDepot;
	private ICubeInventory cubeStorage;
	private Svelto.ServiceLayer.IServiceRequestFactory serviceRequestFactory;
	private Svelto.Factories.IGameObjectFactory gameObjectFactory;
}
