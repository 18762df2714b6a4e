/*
 * Coordinates the garage screen by tracking which owned garage slot or rental slot is selected,
 * loading slot and rental data from services, and keeping the view, prop activator, cube inventory
 * and subscribers in step. Startup runs as a chain: OnFrameworkInitialized registers
 * OnCubeInventoryReady, which starts the garage, rental and slot-price requests. Once all three
 * have landed and a view has been set, OnGarageReady builds the slots. A counted
 * BeginLoading/EndLoading pair shows and hides a shared loading screen and gates keyboard and
 * cube-mouse input. EnteredSlot and EnteredIsRental record the selection at entry so LeaveGarage
 * can restore it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;

using UnityEngine;
using Svelto.Factories;

using Mothership;

internal sealed class GarageController : IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
	/// <summary>
	/// Callbacks queued by WhenGarageReady; flushed and reset to an empty action once IsGarageReady
	/// is true.
	/// </summary>
	private Action whenReadyCallbacks;
	/// <summary>
	/// Nesting depth of BeginLoading calls; the loading screen is visible while it is above zero.
	/// </summary>
	private uint loadingCount;
	/// <summary>
	/// Set while RobotValidator is checking a garage switch, so LeaveGarage refuses to run until it
	/// answers.
	/// </summary>
	private bool isOperationPending;
	/// <summary>
	/// Set when the Garage screen is shown; consumed by EndLoading, which re-sends the Show input
	/// once loading reaches zero.
	/// </summary>
	private bool pendingGarageShow;
	private List<GarageSlotDependency> garageSlots;
	private CommunityItemModel communityItem;
	private GarageDataSource garageDataSource;
	private GarageSlotSelector garagePurchaseController;
	private List<ValueSet> cubeList;
	private uint newSlotPrice;
	private uint robotTier;
	private GameObject loadingScreen;
	/// <summary>
	/// The three loaded flags plus a non-null view make up IsGarageReady.
	/// </summary>
	private bool slotPriceLoaded;
	private bool garageDataLoaded;
	private bool rentalDataLoaded;
	private bool isFetchingData;
	private bool rentalExpired;
	private Action<string> onGarageNameChanged;
	private Action<uint, bool> onGarageScreenSwitch;
	private Action onGarageDataFetched;
	private Action onGarageStartFetchingData;
	private Action onCubeInventoryInitialize;
	private Action onCubeInventoryClear;
	private Action onCubeInventoryFinishedInitialize;
	private Action<GarageSlotDependency> onCubeDataForCurrentGarageSlot;
	
	public GarageController()
	{
		// Every event starts as an empty delegate so it can be invoked without a null check, even
		// with no subscribers.
		whenReadyCallbacks = () => { };
		garageSlots = new List<GarageSlotDependency>();
		onGarageNameChanged = (a) => { };
		onGarageScreenSwitch = (a, b) => { };
		onGarageDataFetched = () => { };
		onGarageStartFetchingData = () => { };
		onCubeInventoryInitialize = () => { };
		onCubeInventoryClear = () => { };
		onCubeInventoryFinishedInitialize = () => { };
		onCubeDataForCurrentGarageSlot = (a) => { };
	}
	
	/// <summary>
	/// Synchronized locks on this instance, so concurrent add and remove calls on the same event
	/// cannot lose a subscriber.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddOnGarageNameChanged(Action<string> a)
	{
		onGarageNameChanged += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveOnGarageNameChanged(Action<string> a)
	{
		onGarageNameChanged -= a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddOnGarageScreenSwitch(Action<uint, bool> a)
	{
		onGarageScreenSwitch += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveOnGarageScreenSwitch(Action<uint, bool> a)
	{
		onGarageScreenSwitch -= a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddOnGarageDataFetched(Action a)
	{
		onGarageDataFetched += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveOnGarageDataFetched(Action a)
	{
		onGarageDataFetched -= a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddOnGarageStartFetchingData(Action a)
	{
		onGarageStartFetchingData += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveOnGarageStartFetchingData(Action a)
	{
		onGarageStartFetchingData -= a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddOnCubeInventoryInitializeCallback(Action a)
	{
		onCubeInventoryInitialize += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveOnCubeInventoryInitializeCallback(Action a)
	{
		onCubeInventoryInitialize -= a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddOnCubeInventoryClearCallback(Action a)
	{
		onCubeInventoryClear += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveOnCubeInventoryClearCallback(Action a)
	{
		onCubeInventoryClear -= a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddOnCubeInventoryFinishedInitializeCallback(Action a)
	{
		onCubeInventoryFinishedInitialize += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveOnCubeInventoryFinishedInitializeCallback(Action a)
	{
		onCubeInventoryFinishedInitialize -= a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddOnCubeDataForCurrentGarageSlot(Action<GarageSlotDependency> a)
	{
		onCubeDataForCurrentGarageSlot += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveOnCubeDataForCurrentGarageSlot(Action<GarageSlotDependency> a)
	{
		onCubeDataForCurrentGarageSlot -= a;
	}
	
	/// <summary>
	/// Injected dependencies have public setters for the container and private getters, so only
	/// this class reads them.
	/// </summary>
	[Inject]
	public IServiceRequestFactory ServiceRequestFactory
	{
		private get;
		set;
	}
	
	[Inject]
	public ChunkStorage RobotChunks
	{
		private get;
		set;
	}
	
	[Inject]
	public ICubeCountTracker CubeCountTracker
	{
		private get;
		set;
	}
	
	[Inject]
	public ICubeInventory CubeInventory
	{
		private get;
		set;
	}
	
	[Inject]
	public IGameObjectFactory GameObjectFactory
	{
		private get;
		set;
	}
	
	[Inject]
	public GuiScreenController ScreenController
	{
		private get;
		set;
	}
	
	[Inject]
	public IContainer Container
	{
		private get;
		set;
	}
	
	[Inject]
	public CubeCollection GarageCubes
	{
		private get;
		set;
	}
	
	[Inject]
	public EnabledFlag CubeMouseFlag
	{
		private get;
		set;
	}
	
	[Inject]
	public CubePowerTable CubeTable
	{
		private get;
		set;
	}
	
	[Inject]
	public MegabotPlacementChecker RobotValidator
	{
		private get;
		set;
	}
	
	[Inject]
	public IAdvancementController AdvancementController
	{
		private get;
		set;
	}
	
	[Inject]
	public IRobotShopView RobotShopView
	{
		private get;
		set;
	}
	
	[Inject]
	public PurchaseManager ShopPurchaseManager
	{
		private get;
		set;
	}
	
	[Inject]
	public TransactionService ShopTransactions
	{
		private get;
		set;
	}
	
	[Inject]
	public SaveController RobotSaveController
	{
		private get;
		set;
	}
	
	[Inject]
	public IAmmoStore RentalStore
	{
		private get;
		set;
	}
	
	[Inject]
	internal ICommandFactory CommandFactory
	{
		private get;
		set;
	}
	
	[Inject]
	internal ITierData TierData
	{
		private get;
		set;
	}
	
	private GarageView garageView;
	public void SetGarageView(GarageView a)
	{
		garageView = a;
	}
	
	private GarageView GetGarageView()
	{
		return garageView;
	}
	
	private MothershipPropActivator propActivator;
	public void SetMothershipPropActivator(MothershipPropActivator a)
	{
		propActivator = a;
	}
	
	private MothershipPropActivator GetPropActivator()
	{
		return propActivator;
	}
	
	private Vector3 garagePos;
	public void SetGaragePos(Vector3 a)
	{
		garagePos = a;
	}
	
	private Vector3 GetGaragePos()
	{
		return garagePos;
	}
	
	private Vector3 garageRot;
	public void SetGarageRot(Vector3 a)
	{
		garageRot = a;
	}
	
	private Vector3 GetGarageRot()
	{
		return garageRot;
	}
	
	/// <summary>
	/// These accessors index garageSlots by CurrentGarageSlot even when a rental is selected, and
	/// throw if the list does not yet hold that index.
	/// </summary>
	public bool CurrentCubeSlotCanBeRewarded()
	{
		return garageSlots[(int)CurrentGarageSlot].canBeRewarded;
	}
	
	public void SetCurrentCubeSlotCanBeRewarded(bool a)
	{
		garageSlots[(int)CurrentGarageSlot].canBeRewarded = a;
	}
	
	public RobotClass GetCurrentCubeSlotRobotClass()
	{
		return garageSlots[(int)CurrentGarageSlot].roboClass;
	}
	
	public float GetCurrentCubeSlotRobotRanking()
	{
		return garageSlots[(int)CurrentGarageSlot].robotRanking;
	}
	
	public string GetCurrentRobotName()
	{
		return GetRobotName();
	}
	
	private uint enteredSlot;
	public uint EnteredSlot
	{
		get
		{
			return enteredSlot;
		}
		
		private set
		{
			enteredSlot = value;
		}
	}
	
	private bool enteredIsRental;
	public bool EnteredIsRental
	{
		get
		{
			return enteredIsRental;
		}
		
		private set
		{
			enteredIsRental = value;
		}
	}
	
	private uint currentGarageSlot;
	public uint CurrentGarageSlot
	{
		get
		{
			return currentGarageSlot;
		}
		
		private set
		{
			currentGarageSlot = value;
		}
	}
	
	private uint currentRentalSlot;
	public uint CurrentRentalSlot
	{
		get
		{
			return currentRentalSlot;
		}
		
		private set
		{
			currentRentalSlot = value;
		}
	}
	
	private uint selectedSlot;
	public uint SelectedSlot
	{
		get
		{
			return selectedSlot;
		}
		
		private set
		{
			selectedSlot = value;
		}
	}
	
	private bool isRentalSelected;
	public bool IsRentalSelected
	{
		get
		{
			return isRentalSelected;
		}
		
		private set
		{
			isRentalSelected = value;
		}
	}
	
	private bool didEnter;
	public void SetDidEnter(bool a)
	{
		didEnter = a;
	}
	
	private bool DidEnter()
	{
		return didEnter;
	}
	
	/// <summary>
	/// True between the first BeginLoading and the matching EndLoading, or until HideLoadingScreen
	/// resets the count.
	/// </summary>
	public bool IsLoading()
	{
		return loadingCount != 0;
	}
	
	/// <summary>
	/// Only the 0→1 transition shows the screen. For example, two BeginLoading calls give a count
	/// of 2 and show the screen once.
	/// </summary>
	public void BeginLoading()
	{
		loadingCount++;
		if (loadingCount == 1)
		{
			ShowLoadingScreen();
			UpdateShortCutMode();
		}
	}
	
	public void EndLoading()
	{
		// Extra EndLoading calls are ignored rather than underflowing the unsigned counter.
		if (loadingCount == 0)
		{
			return;
		}
		loadingCount--;
		// Continuing the example, the first EndLoading brings the count to 1 and does nothing; the
		// second reaches 0, hides the screen, restores input and replays any Garage show that
		// arrived during loading.
		if (loadingCount == 0)
		{
			HideLoadingScreen();
			UpdateShortCutMode();
			if (pendingGarageShow)
			{
				ScreenController.HandleGuiInput(GuiScreens.Garage, GuiInputType.Show);
				pendingGarageShow = false;
			}
		}
	}
	
	private void UpdateShortCutMode()
	{
		// Once inside the garage, keyboard input is blocked. Otherwise all shortcuts are allowed
		// on no screen and GUI-only shortcuts on any other. Loading overrides both and also
		// disables cube mouse interaction.
		ShortCutMode mode = ShortCutMode.NoKeyboardInputAllowed;
		if (!DidEnter())
		{
			mode = (ScreenController.GetCurrentScreen() == GuiScreens.None) ? ShortCutMode.AllShortCuts : ShortCutMode.OnlyGUINoSwitching;
		}
		ScreenController.SetShortCutMode(IsLoading() ? ShortCutMode.NoKeyboardInputAllowed : mode);
		CubeMouseFlag.isEnabled = !IsLoading();
	}
	
	public bool IsGarageReady()
	{
		return garageDataLoaded && rentalDataLoaded && slotPriceLoaded && GetGarageView() != null;
	}
	
	public bool IsFetchingData()
	{
		return isFetchingData;
	}
	
	public bool IsRentalExpired()
	{
		return rentalExpired;
	}
	
	/// <summary>
	/// The callback is queued first and the whole queue runs at once if ready. If not ready, it
	/// waits for InvokeWhenReady from the slot-price answer.
	/// </summary>
	public void WhenGarageReady(Action a)
	{
		whenReadyCallbacks += a;
		if (IsGarageReady())
		{
			whenReadyCallbacks.Invoke();
			whenReadyCallbacks = () => { };
		}
	}
	
	private void InvokeWhenReady()
	{
		if (IsGarageReady())
		{
			whenReadyCallbacks.Invoke();
			whenReadyCallbacks = () => { };
		}
	}
	
	/// <summary>
	/// A late subscriber gets the current name at once if garage data has already loaded, so it
	/// need not wait for the next change.
	/// </summary>
	public void AddGarageNameListener(Action<string> a)
	{
		onGarageNameChanged += a;
		if (garageDataLoaded)
		{
			a.Invoke(GetRobotName());
		}
	}
	
	public void RemoveGarageNameListener(Action<string> a)
	{
		onGarageNameChanged -= a;
	}
	
	/// <summary>
	/// Fails with GarageIsNotValid until data, rental data, slot price and view are all present and
	/// no load is running. On success it records the entered slot (the rental slot when a rental is
	/// selected) for LeaveGarage.
	/// </summary>
	public ScreenResult EnterGarage()
	{
		if (IsGarageReady() && !IsLoading())
		{
			EnteredIsRental = IsRentalSelected;
			EnteredSlot = CurrentGarageSlot;
			if (IsRentalSelected)
			{
				EnteredSlot = CurrentRentalSlot;
			}
			GetGarageView().Show();
			GetPropActivator().SwitchCurrentGarageProp(IsRentalSelected);
			GetPropActivator().SwitchToGarageProp();
			RefreshCurrentSlot();
			onGarageScreenSwitch(EnteredSlot, IsRentalSelected);
			LoadCommunityItem();
			AnalyticsEvents.LogPromoShown();
			return ScreenResult.OK;
		}
		return ScreenResult.GarageIsNotValid;
	}
	
	public bool LeaveGarage()
	{
		if (IsGarageViewActive() && !IsLoading() && !isOperationPending)
		{
			bool slotChanged = false;
			// Detects any selection change made while inside: a switch between rental and garage,
			// or a different slot of the entered kind. For example, entering garage slot 1 and
			// selecting slot 3 restores CurrentGarageSlot and SelectedSlot to 1.
			if (EnteredIsRental != IsRentalSelected || (EnteredIsRental && EnteredSlot != CurrentRentalSlot || !EnteredIsRental && EnteredSlot != CurrentGarageSlot))
			{
				IsRentalSelected = EnteredIsRental;
				if (IsRentalSelected)
				{
					CurrentRentalSlot = EnteredSlot;
				}
				else
				{
					CurrentGarageSlot = EnteredSlot;
				}
				SelectedSlot = EnteredSlot;
				slotChanged = true;
			}
			GetGarageView().Hide();
			GetPropActivator().OnLeaveGarageScreen(IsRentalSelected);
			// The restored slot is reloaded only when the robot shop view is not active.
			if (slotChanged && !RobotShopView.IsActive())
			{
				onGarageScreenSwitch(EnteredSlot, IsRentalSelected);
				GarageCubes.ClearAllCubes();
				LoadGarageSlot();
				UpdateRobotName();
			}
			return true;
		}
		return false;
	}
	
	public bool HasRentalExpired()
	{
		if (IsRentalSelected)
		{
			// Expiry is judged by comparing what abjv() returns with the current UTC time; a
			// garage selection is never reported as expired.
			GarageSlotData2 rental = RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot);
			if (rental.abjv() < DateTime.UtcNow)
			{
				return true;
			}
		}
		return false;
	}
	
	public void ValidateAndSwitchGarage()
	{
		// Blocks LeaveGarage until the validator answers. Both the success and the failure
		// delegates clear the flag.
		isOperationPending = true;
		Dictionary<uint, uint> cubes = garageSlots[(int)CurrentGarageSlot].sunkCubes;
		if (IsRentalSelected)
		{
			// A rental slot is checked with an empty cube set instead of the owned slot's cubes.
			cubes = new Dictionary<uint, uint>();
		}
		RobotValidator.CheckGarageSwitch(cubes, delegate()
		{
			isOperationPending = false;
			SwitchGarage();
		}
		, delegate()
		{
			isOperationPending = false;
		}
		);
	}
	
	private void SwitchGarage()
	{
		ScreenController.ShowScreen(GuiScreens.Garage);
		// Entry values are updated to the new selection so a later LeaveGarage treats it as the
		// entered slot and does not revert it.
		EnteredSlot = CurrentGarageSlot;
		if (IsRentalSelected)
		{
			EnteredSlot = CurrentRentalSlot;
		}
		EnteredIsRental = IsRentalSelected;
		// Paired with the EndLoading in the success answer below.
		BeginLoading();
		ISelectGarageSlotRequest request = ServiceRequestFactory.Create<ISelectGarageSlotRequest, GarageSlotSelection>(new GarageSlotSelection(CurrentGarageSlot, CurrentRentalSlot, IsRentalSelected));
		request.SetAnswer(new ServiceAnswer<GarageSlotSelection>(delegate(GarageSlotSelection response)
		{
			if (IsRentalSelected)
			{
				GetGarageView().ShowRentalGarage(CurrentRentalSlot, RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot));
			}
			else
			{
				GetGarageView().SetCurrentGarageData(CurrentGarageSlot, garageSlots[(int)CurrentGarageSlot]);
				onCubeDataForCurrentGarageSlot(garageSlots[(int)CurrentGarageSlot]);
			}
			EndLoading();
		}
		, ShowServiceError));
		request.Execute();
	}
	
	public void OnFrameworkDestroyed()
	{
		// New delegate instances still match the registered ones, because delegate equality
		// compares target and method.
		CubeCountTracker.RemoveCountListener(new Action<uint>(OnRobotTierChanged));
		AdvancementController.UnregisterOnRobotRankingUpdated(new Action<float, uint>(OnRobotRankingChanged));
		ScreenController.RemoveScreenShownListener(new Action<GuiScreens>(OnScreenShown));
		if (loadingScreen != null)
		{
			// The loading screen is built lazily by ShowLoadingScreen, so it may not exist here.
			UnityEngine.Object.Destroy(loadingScreen);
			loadingScreen = null;
		}
	}
	
	public void OnFrameworkInitialized()
	{
		CubeCountTracker.AddCountListener(new Action<uint>(OnRobotTierChanged));
		AdvancementController.RegisterOnRobotRankingUpdated(new Action<float, uint>(OnRobotRankingChanged));
		CubeInventory.OnSaved(new Action(OnCubeInventoryReady));
		LoadCubeList();
		RobotSaveController.AddSavedHandler(new Action<uint>(OnRobotSaved));
		ScreenController.AddScreenShownListener(new Action<GuiScreens>(OnScreenShown));
		ShopTransactions.AddPurchaseCompletedListener(delegate { OnShopTransactionCompleted(); });
		ShopTransactions.AddRentCompletedListener(delegate { OnShopTransactionCompleted(); });
		ShopTransactions.AddDeleteRentalCompletedListener(OnShopTransactionCompleted);
	}
	
	public void LoadGarageData()
	{
		// Both flags are cleared so that only the later of the two answers below calls
		// OnGarageDataReady, whichever order they arrive in.
		garageDataLoaded = false;
		rentalDataLoaded = false;
		RentalStore.__n4f5c5a5c7d579bf0a8abbaad(delegate()
		{
			rentalDataLoaded = true;
			if (garageDataLoaded)
			{
				OnGarageDataReady();
			}
		}
		);
		// The handler above is registered with RentalStore before this second RentalStore call.
		RentalStore.__na0575947d57f22235e403bd9();
		IGarageRequest request = ServiceRequestFactory.Create<IGarageRequest>();
		request.SetAnswer(new ServiceAnswer<GarageDataResponse>(OnGarageDataLoaded, HandleServiceFailure));
		request.Execute();
	}
	
	/// <summary>
	/// Repeats the parsing of OnGarageDataLoaded, also resetting the entry values, and calls onDone
	/// instead of the readiness chain. Cost is used as the garage slot index, Level as the rental
	/// slot and IsLocked as the rental selection.
	/// </summary>
	public void RefreshGarageData(Action onDone)
	{
		IGarageRequest request = ServiceRequestFactory.Create<IGarageRequest>();
		request.SetAnswer(new ServiceAnswer<GarageDataResponse>(delegate(GarageDataResponse data)
		{
			EnteredSlot = data.Cost;
			if (data.IsLocked)
			{
				EnteredSlot = data.Level;
			}
			EnteredIsRental = data.IsLocked;
			CurrentGarageSlot = data.Cost;
			SelectedSlot = CurrentGarageSlot;
			CurrentRentalSlot = data.Level;
			IsRentalSelected = data.IsLocked;
			if (IsRentalSelected)
			{
				SelectedSlot = CurrentRentalSlot;
			}
			garageSlots = data.Slots;
			// The cube inventory is rebuilt from the newly received slots before mega-seat flags
			// are recomputed.
			ReloadCubeInventory();
			foreach (GarageSlotDependency garageSlotDependency in garageSlots)
			{
				UpdateMegaSeat(garageSlotDependency);
			}
			garageDataLoaded = true;
			onDone();
		}
		, HandleServiceFailure));
		request.Execute();
	}
	
	/// <summary>
	/// Completes the OnShopTransactionCompleted chain. Its EndLoading closes the BeginLoading
	/// opened there.
	/// </summary>
	public void RebuildSlots()
	{
		rentalExpired = false;
		GetGarageView().BuildSlots(garageSlots, RentalStore.__n3c8ce69f9ee68aff0e9a7218(), CurrentGarageSlot, CurrentRentalSlot, IsRentalSelected, newSlotPrice);
		GetGarageView().ShowSlots();
		RefreshCurrentSlot();
		// Cubes and the community item are reloaded only while the view object is active and the
		// component enabled.
		if (GetGarageView().gameObject.activeSelf && GetGarageView().enabled)
		{
			GarageCubes.ClearAllCubes();
			LoadGarageSlot();
			LoadCommunityItem();
		}
		EndLoading();
	}
	
	public void OpenRobotShop()
	{
		// The community item counts as premium when its stock is at least 100. For example, 100
		// gives true and 99 gives false. This reads communityItem, so it needs LoadCommunityItem
		// to have answered first.
		bool isPremium = 100u <= communityItem.GetItem().GetStock();
		GetPropActivator().SwitchRobotShopProp(true, isPremium);
		ShopPurchaseManager.tcc(communityItem);
		ScreenController.ShowScreen(GuiScreens.RobotShop);
	}
	
	private void LoadCommunityItem()
	{
		ISuccessCallbackTarget request = ServiceRequestFactory.Create<ISuccessCallbackTarget>();
		request.SetAnswer(new ServiceAnswer<SessionHolder>(delegate(SessionHolder response)
		{
			// The item is resolved against cubeList from LoadCubeList before it is stored and
			// shown in the rental slot.
			response.Session.GetItem().ResolveParent(cubeList);
			communityItem = response.Session;
			GetGarageView().UpdateRentalSlot(communityItem);
		}
		, HandleServiceFailure));
		request.Execute();
	}
	
	private void LoadSlotPrice()
	{
		IGarageSlotPriceRequest request = ServiceRequestFactory.Create<IGarageSlotPriceRequest>();
		request.SetAnswer(new ServiceAnswer<uint>(delegate(uint price)
		{
			// The slot price is the last of the readiness inputs that the answer can supply, so it
			// retries the queued ready callbacks.
			slotPriceLoaded = true;
			newSlotPrice = price;
			InvokeWhenReady();
		}
		, HandleServiceFailure));
		request.Execute();
	}
	
	private void LoadCubeList()
	{
		IDataTask request = ServiceRequestFactory.Create<IDataTask>();
		request.SetAnswer(new ServiceAnswer<CubeListResponse>(delegate(CubeListResponse response)
		{
			cubeList = response.costTiers;
		}
		, HandleServiceFailure));
		request.Execute();
	}
	
	private void OnRobotRankingChanged(float ranking, uint b)
	{
		// A ranking update is written to the current garage slot even while a rental is selected.
		garageSlots[(int)CurrentGarageSlot].robotRanking = ranking;
	}
	
	private void OnRobotTierChanged(uint tier)
	{
		robotTier = tier;
	}
	
	private void OnGarageDataLoaded(GarageDataResponse data)
	{
		// Cost becomes the garage slot index, Level the rental slot and IsLocked whether a rental
		// is selected. SelectedSlot follows whichever kind is active.
		CurrentGarageSlot = data.Cost;
		SelectedSlot = CurrentGarageSlot;
		CurrentRentalSlot = data.Level;
		IsRentalSelected = data.IsLocked;
		if (IsRentalSelected)
		{
			SelectedSlot = CurrentRentalSlot;
		}
		garageSlots = data.Slots;
		ReloadCubeInventory();
		foreach (GarageSlotDependency garageSlotDependency in garageSlots)
		{
			UpdateMegaSeat(garageSlotDependency);
		}
		garageDataLoaded = true;
		if (rentalDataLoaded)
		{
			OnGarageDataReady();
		}
	}
	
	/// <summary>
	/// Notifies start-of-fetch listeners, then defers OnGarageReady until the slot price and view
	/// are also present.
	/// </summary>
	private void OnGarageDataReady()
	{
		onGarageStartFetchingData();
		WhenGarageReady(OnGarageReady);
	}
	
	/// <summary>
	/// b true selects an owned garage slot and false a rental slot. It acts on a switch of kind or
	/// a new index. For example, with garage slot 2 selected, SelectSlot(2, true) does nothing;
	/// SelectSlot(3, true) selects garage 3; SelectSlot(2, false) selects rental 2.
	/// </summary>
	public void SelectSlot(uint a, bool b)
	{
		if (b == IsRentalSelected || a != SelectedSlot)
		{
			// IsRentalSelected is the inverse of b, because b marks a garage selection.
			IsRentalSelected = !b;
			SelectedSlot = a;
			if (b)
			{
				CurrentGarageSlot = a;
				onGarageScreenSwitch(CurrentGarageSlot, false);
			}
			else
			{
				// Picking a rental clears the expired flag set by OnRentalExpired.
				rentalExpired = false;
				CurrentRentalSlot = a;
				onGarageScreenSwitch(CurrentRentalSlot, true);
			}
		}
	}
	
	public void SetCurrentGarageSlot(uint a)
	{
		CurrentGarageSlot = a;
		SelectedSlot = CurrentGarageSlot;
		IsRentalSelected = false;
	}
	
	public void PurchaseGarageSlot()
	{
		// garagePurchaseController exists only after OnGarageReady has run.
		garagePurchaseController.SendPurchaseRequest(CurrentGarageSlot);
		RefreshCurrentSlot();
	}
	
	public void AddGarageSlot(GarageSlotDependency a)
	{
		garageSlots.Add(a);
		GetGarageView().BuildSlots(garageSlots, RentalStore.__n3c8ce69f9ee68aff0e9a7218(), CurrentGarageSlot, CurrentRentalSlot, IsRentalSelected, newSlotPrice);
		GetGarageView().ShowSlots();
	}
	
	public void SelectGarageSlot(GarageSlotDependency a)
	{
		// IndexOf returns -1 for a slot not in the list, and the cast to uint turns that into a
		// very large index.
		SetCurrentGarageSlot((uint)garageSlots.IndexOf(a));
	}
	
	public void ReloadCubeInventory()
	{
		// Clears, then calls Save on the inventory, then adds the cubes of every slot, and raises
		// the finished event last.
		onCubeInventoryClear();
		CubeInventory.Save();
		foreach (GarageSlotDependency garageSlotDependency in garageSlots)
		{
			AddSlotCubes(garageSlotDependency);
		}
		onCubeInventoryFinishedInitialize();
	}
	
	public void AddSlotCubes(GarageSlotDependency a)
	{
		foreach (KeyValuePair<uint, uint> keyValuePair in a.sunkCubes)
		{
			// A slot's cubes count toward the inventory only if the type is allowed by the power
			// table and unlocked. The stored count is the value paired with each type ID.
			if (CubeTable.IsCubeAllowed((CubeTypeID)keyValuePair.Key) && CubeInventory.IsUnlocked((CubeTypeID)keyValuePair.Key))
			{
				CubeInventory.AddCubes((CubeTypeID)keyValuePair.Key, keyValuePair.Value);
			}
		}
	}
	
	public bool IsGarageViewActive()
	{
		return GetGarageView().IsActive();
	}
	
	public void OnRobotNameInputSelected(GameObject a, bool b)
	{
		// While the name field has focus, every keyboard shortcut is blocked so typing does not
		// trigger them.
		if (b)
		{
			GetGarageView().robotNameInput.value = GetRobotName();
			ScreenController.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
		}
		else
		{
			ScreenController.SetShortCutMode(ShortCutMode.OnlyGUINoSwitching);
		}
	}
	
	private void RefreshCurrentSlot()
	{
		// Garage slots use their own index. A rental slot's index is placed after all garage
		// slots: with 5 garage slots and abkb() returning 1, the index is 6.
		int slotIndex = (int)CurrentGarageSlot;
		if (!IsRentalSelected)
		{
			int index = (int)CurrentGarageSlot;
			// The current slot takes its tier from the cube count tracker and its cube count from
			// RobotChunks before being shown.
			garageSlots[index].robotTier = robotTier;
			garageSlots[index].numberCubes = (uint)RobotChunks.GetAllCubes().Count;
			GetGarageView().SetCurrentGarageData(CurrentGarageSlot, garageSlots[index]);
		}
		else
		{
			GetGarageView().ShowRentalGarage(CurrentRentalSlot, RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot));
			slotIndex = garageSlots.Count + (int)RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot).abkb();
		}
		GetGarageView().ForceUpdateCurrentSlot(slotIndex);
		UpdateRobotName();
	}
	
	public void UpdateRobotName()
	{
		SetRobotName(GetRobotName());
	}
	
	public void SetRobotName(string a)
	{
		// Only garage slots store the name. For a rental the view is refreshed from the rental
		// store, and the passed name still goes to listeners and the prop.
		if (IsRentalSelected)
		{
			GetGarageView().ShowRentalGarage(CurrentRentalSlot, RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot));
		}
		else
		{
			int index = (int)CurrentGarageSlot;
			garageSlots[index].name = a;
			GetGarageView().SetCurrentGarageData(CurrentGarageSlot, garageSlots[index]);
		}
		onGarageNameChanged(a);
		GetPropActivator().SetGarageNameAndBay(a, GetBayNumber(), IsRentalSelected);
	}
	
	public void FetchGarageData()
	{
		isFetchingData = true;
		// A fresh loader is built and injected on each call. isFetchingData stays true until
		// OnGarageDataFetched runs.
		GarageMachineLoader fetcher = new GarageMachineLoader();
		Container.Inject<GarageMachineLoader>(fetcher);
		fetcher.LoadSelectedSlot(OnGarageDataFetched);
	}
	
	public void LoadGarageSlot()
	{
		BeginLoading();
		GarageMachineLoader loader = new GarageMachineLoader();
		Container.Inject<GarageMachineLoader>(loader);
		// The second argument is true for owned garage slots and false for rentals.
		loader.LoadSlot(SelectedSlot, !IsRentalSelected, OnGarageSlotLoaded);
	}
	
	public void ReloadCurrentSlot(Action onDone)
	{
		BeginLoading();
		GarageMachineLoader loader = new GarageMachineLoader();
		Container.Inject<GarageMachineLoader>(loader);
		loader.LoadSlot(SelectedSlot, !IsRentalSelected, delegate()
		{
			// EndLoading runs before the inventory rebuild and ranking update, unlike
			// OnGarageSlotLoaded. onDone may be null.
			onCubeInventoryInitialize();
			EndLoading();
			ReloadCubeInventory();
			CommandFactory.Build<UpdateRobotRankingCommand>().Execute();
			GetGarageView().SetCurrentGarageData(CurrentGarageSlot, garageSlots[(int)CurrentGarageSlot]);
			if (onDone != null)
			{
				onDone();
			}
		}
		);
	}
	
	internal void ShowLoadingScreen()
	{
		// The loading screen object is created once and reused by later loads. Its resource, name
		// and label come from resolved string IDs.
		if (loadingScreen == null)
		{
			loadingScreen = GameObjectFactory.Build(StringResolver.ResolveString(85320435));
			loadingScreen.name = StringResolver.ResolveString(85302623);
			loadingScreen.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85320378));
		}
		loadingScreen.SetActive(true);
	}
	
	internal void HideLoadingScreen()
	{
		// Resets the nesting count to zero, so any EndLoading still outstanding returns early and
		// does not replay a pending Garage show.
		loadingCount = 0;
		if (loadingScreen != null)
		{
			loadingScreen.SetActive(false);
		}
	}
	
	public bool IsMothershipActive()
	{
		return GetPropActivator().IsMothershipActive();
	}
	
	public bool IsGaragePropActive()
	{
		return GetPropActivator().garageProp.activeSelf;
	}
	
	public void RenewRental()
	{
		GarageSlotData2 rental = RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot);
		// Renew and community purchase pass the rental's abjt() value with a default date. Delete
		// and expiry also pass the abjv() date.
		RobotShopTransaction transaction = new RobotShopTransaction(RobotShopTransactionType.Renew, rental.abjt(), default(DateTime));
		ShopTransactions.BeginTransaction(transaction);
	}
	
	public void PurchaseCommunityRobot()
	{
		GarageSlotData2 rental = RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot);
		RobotShopTransaction transaction = new RobotShopTransaction(RobotShopTransactionType.PurchaseCommunity, rental.abjt(), default(DateTime));
		ShopTransactions.BeginTransaction(transaction);
	}
	
	public void DeleteRental()
	{
		GarageSlotData2 rental = RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot);
		RobotShopTransaction transaction = new RobotShopTransaction(RobotShopTransactionType.DeleteRental, rental.abjt(), rental.abjv());
		ShopTransactions.BeginTransaction(transaction);
	}
	
	public void OnRentalExpired()
	{
		// Marks the rental expired until RebuildSlots or a rental selection clears the flag.
		rentalExpired = true;
		GarageSlotData2 rental = RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot);
		RobotShopTransaction transaction = new RobotShopTransaction(RobotShopTransactionType.RentalExpired, rental.abjt(), rental.abjv());
		ShopTransactions.BeginTransaction(transaction);
	}
	
	private void ShowRetryErrorWindow(ServiceBehaviour behaviour)
	{
		// The retry button re-runs the failed service call's main behaviour; the alternative
		// button comes from the same behaviour.
		Action retry = () =>
		{
			behaviour.MainBehaviour.Invoke();
		};
		GenericErrorData errorData = new GenericErrorData(behaviour.errorTitle, behaviour.errorBody, LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85318931)), behaviour.alternativeText, retry, behaviour.Alternative);
		ErrorWindow.ShowErrorWindow(errorData, true);
		HideLoadingScreen();
	}
	
	private void HandleServiceFailure(ServiceBehaviour serviceBehaviour)
	{
		// The loading screen is hidden first, so the count is already zero and the EndLoading
		// below does nothing.
		HideLoadingScreen();
		ShowServiceError(serviceBehaviour);
		EndLoading();
	}
	
	private void ShowServiceError(ServiceBehaviour serviceBehaviour)
	{
		// The retry window is chosen whenever the loading screen object has ever been built,
		// whether it is active or not.
		if (loadingScreen != null)
		{
			ShowRetryErrorWindow(serviceBehaviour);
		}
		else
		{
			ErrorWindow.ShowStandardErrorWindow(serviceBehaviour);
		}
	}
	
	private void OnRobotSaved(uint slot)
	{
		IServiceRequest request = ServiceRequestFactory.Create<ISavedMachineRequest, TimedFlag>(new TimedFlag(slot, true)).SetAnswer(new ServiceAnswer<LoadedMachine>(delegate(LoadedMachine response)
		{
			// response.robotId indexes garageSlots and names the slot that the view updates.
			GarageSlotDependency slotData = garageSlots[(int)response.robotId];
			slotData.sunkCubes = new Dictionary<uint, uint>();
			foreach (CubeInfo cube in response.model.GetCubes().GetItems())
			{
				uint cubeId = cube.TypeId;
				// The slot's cube map is rebuilt by counting each cube's type ID. For example,
				// types 7, 7 and 9 give {7: 2, 9: 1}.
				if (!slotData.sunkCubes.ContainsKey(cubeId))
				{
					slotData.sunkCubes[cubeId] = 0;
				}
				slotData.sunkCubes[cubeId]++;
			}
			UpdateMegaSeat(slotData);
			GetGarageView().SetCurrentGarageData(response.robotId, slotData);
		}
		, ShowServiceError));
		request.Execute();
	}
	
	private void OnScreenShown(GuiScreens screen)
	{
		if (screen == GuiScreens.Garage)
		{
			pendingGarageShow = true;
		}
	}
	
	private string GetRobotName()
	{
		if (IsRentalSelected)
		{
			return RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot).abjt().GetName();
		}
		return garageSlots[(int)CurrentGarageSlot].name;
	}
	
	private uint GetBayNumber()
	{
		if (IsRentalSelected)
		{
			return RentalStore.__na9903f598917b89df305f062(CurrentRentalSlot).abkb();
		}
		return CurrentGarageSlot;
	}
	
	private void UpdateMegaSeat(GarageSlotDependency slot)
	{
		// The flag is set only if some cube type in the slot is both a megabot part and a pilot
		// seat. The loop stops at the first match.
		slot.hasMegaSeat = false;
		foreach (KeyValuePair<uint, uint> keyValuePair in slot.sunkCubes)
		{
			if (CubeTable.IsMegabot((CubeTypeID)keyValuePair.Key) && CubeTable.IsPilotSeat((CubeTypeID)keyValuePair.Key))
			{
				slot.hasMegaSeat = true;
				break;
			}
		}
	}
	
	private void OnCubeInventoryReady()
	{
		// Starts both readiness requests together; neither waits for the other.
		LoadGarageData();
		LoadSlotPrice();
	}
	
	private void OnGarageReady()
	{
		// Closes loading and builds the slots, then creates the data source and slot selector tied
		// to the current view. Those objects are replaced each time the garage becomes ready.
		EndLoading();
		GetGarageView().BuildSlots(garageSlots, RentalStore.__n3c8ce69f9ee68aff0e9a7218(), CurrentGarageSlot, CurrentRentalSlot, IsRentalSelected, newSlotPrice);
		onGarageNameChanged(GetRobotName());
		GetPropActivator().SetGarageNameAndBay(GetRobotName(), GetBayNumber(), IsRentalSelected);
		garageDataSource = new GarageDataSource(GetGarageView(), Container);
		garagePurchaseController = new GarageSlotSelector(GetGarageView(), Container);
		GetGarageView().SetNewGarageSlotPrice(newSlotPrice);
		garageDataSource.oof(newSlotPrice);
		LoadCommunityItem();
	}
	
	private void OnGarageDataFetched()
	{
		isFetchingData = false;
		onGarageDataFetched();
		// The current garage slot's data is pushed to subscribers after the fetch finishes,
		// whatever kind is selected.
		onCubeDataForCurrentGarageSlot(garageSlots[(int)CurrentGarageSlot]);
	}
	
	private void OnShopTransactionCompleted()
	{
		// Loading stays open across the rental refresh and the inventory load, until RebuildSlots
		// calls EndLoading.
		BeginLoading();
		RentalStore.__ne860b84a64fc5c94f66579c8(delegate()
		{
			CubeInventory.OnLoaded(delegate { RefreshGarageData(RebuildSlots); });
		}
		);
	}
	
	private void OnGarageSlotLoaded()
	{
		// The inventory is rebuilt and ranking updated before EndLoading closes the load opened in
		// LoadGarageSlot.
		onCubeInventoryInitialize();
		ReloadCubeInventory();
		CommandFactory.Build<UpdateRobotRankingCommand>().Execute();
		EndLoading();
	}
}
