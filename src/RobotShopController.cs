/*
 * Runs the robot shop screen. On entry it fetches the robot list from the server once, then
 * requests the selected robot and builds a static cube preview of it, and it lets the player buy
 * that robot. A purchase reply updates cube counts, unlocked items, garage slots, tier and wallet,
 * then switches to the garage. A loading screen blocks keyboard shortcuts during requests, and the
 * suspended flag, the loaded and selected indexes and the model-loaded flag decide whether replies
 * apply and whether the preview is rebuilt. SetView and SetPropActivator must be called before
 * Enter, which uses both.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mothership;
using Svelto.DataStructures;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class RobotShopController : IRobotShopView
{
    GameObject _loadingScreen;
    /// <summary>
    /// _selectedIndex and _loadedIndex index into this list, so they must stay below its count.
    /// </summary>
    List<RecordEntry> _robots = new List<RecordEntry>();
    bool _robotsLoaded;
    bool _modelLoaded;
    /// <summary>
    /// Set to true on each Enter and cleared after a purchase; Exit passes it to the prop
    /// activator.
    /// </summary>
    bool _returnToGarage = true;
    bool _suspended;
    /// <summary>
    /// _loadedIndex is the robot whose preview is built, and _selectedIndex is the one the player
    /// picked. They differ while a new preview is pending.
    /// </summary>
    uint _loadedIndex;
    uint _selectedIndex;
    FasterList<GameObject> _previewCubes = new FasterList<GameObject>();
    ShortCutMode _previousShortCutMode;
    MothershipPropActivator _propActivator;
    /// <summary>
    /// Starts as an empty delegate, so invoking it never needs a null check, even after every added
    /// listener is removed.
    /// </summary>
    Action<string> _onRobotNameChanged = delegate { };

    IGameObjectFactory _gameObjectFactory;
    IServiceRequestFactory _requestFactory;
    GuiScreenController _shortcutController;
    GameLifecycleBinder _robotSelection;
    GarageController _garageService;
    IWallet _wallet;
    CubeSpawnRules _inventory;
    FrameSource _tierSink;
    ICubeInventory _cubeCountStore;
    IEditorCubeFactory _editorCubeFactory;
    IUnlockedItemsData _unlockedItems;
    PremiumTimer _loadingOverlay;
    ICubeCountTracker _messagePresenter;

    RobotShopView _view;

    /// <summary>
    /// Synchronized locks on this instance, so concurrent adds and removes do not lose updates to
    /// the delegate.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddNameListener(Action<string> listener)
    {
        _onRobotNameChanged += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveNameListener(Action<string> listener)
    {
        _onRobotNameChanged -= listener;
    }

    [Inject]
    internal IGameObjectFactory GameObjectFactory
    {
        private get { return _gameObjectFactory; }
        set { _gameObjectFactory = value; }
    }

    [Inject]
    internal IServiceRequestFactory RequestFactory
    {
        private get { return _requestFactory; }
        set { _requestFactory = value; }
    }

    [Inject]
    internal GuiScreenController ShortcutController
    {
        private get { return _shortcutController; }
        set { _shortcutController = value; }
    }

    [Inject]
    internal GameLifecycleBinder RobotSelection
    {
        private get { return _robotSelection; }
        set { _robotSelection = value; }
    }

    [Inject]
    internal GarageController GarageService
    {
        private get { return _garageService; }
        set { _garageService = value; }
    }

    [Inject]
    internal IWallet Wallet
    {
        private get { return _wallet; }
        set { _wallet = value; }
    }

    [Inject]
    internal CubeSpawnRules Inventory
    {
        private get { return _inventory; }
        set { _inventory = value; }
    }

    [Inject]
    internal FrameSource TierSink
    {
        private get { return _tierSink; }
        set { _tierSink = value; }
    }

    [Inject]
    internal ICubeInventory CubeCountStore
    {
        private get { return _cubeCountStore; }
        set { _cubeCountStore = value; }
    }

    [Inject]
    internal IEditorCubeFactory EditorCubeFactory
    {
        private get { return _editorCubeFactory; }
        set { _editorCubeFactory = value; }
    }

    [Inject]
    internal IUnlockedItemsData UnlockedItems
    {
        private get { return _unlockedItems; }
        set { _unlockedItems = value; }
    }

    [Inject]
    internal PremiumTimer LoadingOverlay
    {
        private get { return _loadingOverlay; }
        set { _loadingOverlay = value; }
    }

    [Inject]
    internal ICubeCountTracker MessagePresenter
    {
        private get { return _messagePresenter; }
        set { _messagePresenter = value; }
    }

    public void SetView(RobotShopView view)
    {
        _view = view;
    }

    RobotShopView GetView()
    {
        return _view;
    }

    /// <summary>
    /// While the garage is loading, it returns Blocked and changes nothing but the suspended flag.
    /// Otherwise it shows the view and the loading screen. It then requests the robot list if none
    /// has arrived yet, or reuses the list and goes straight to loading the selected robot.
    /// </summary>
    public ScreenResult Enter()
    {
        _suspended = false;

        if (!GarageService.IsLoading())
        {
            _returnToGarage = true;
            GetView().Show();
            _propActivator.SwitchToRobotShopProp();
            RobotSelection.ResetState();
            ShowLoading();

            if (!_robotsLoaded) //Only load once from server and then use the local data.
            {
                IGetItemsConfigService request = RequestFactory.Create<IGetItemsConfigService>();
                request.SetAnswer(new ServiceAnswer<GetItemsConfigResponse>(OnRobotsLoaded, OnRequestFailed));
                request.Execute();
            }
            else
            {
                LoadSelectedRobot();
            }

            return ScreenResult.Shown;
        }

        return ScreenResult.Blocked;
    }

    public bool Exit()
    {
        // Always returns true after hiding the view, telling the prop activator whether to return
        // to the garage and updating the robot name.
        GetView().Hide();
        _propActivator.OnLeaveRobotShopScreen(_returnToGarage);
        GarageService.UpdateRobotName();

        return true;
    }

    public void SetPropActivator(MothershipPropActivator propActivator)
    {
        _propActivator = propActivator;
    }

    public bool IsViewActive()
    {
        return GetView().IsActive;
    }

    public bool IsActive()
    {
        return IsViewActive();
    }

    public ScreenResult GetState()
    {
        return Enter();
    }

    public bool IsReady()
    {
        return Exit();
    }

    public void Deactivate()
    {
        OnSuspend();
    }

    public void Spawn()
    {
        OnResume();
    }

    /// <summary>
    /// Acts only when no loading screen exists, so repeated calls neither stack screens nor
    /// overwrite the saved shortcut mode that HideLoading restores.
    /// </summary>
    public void ShowLoading()
    {
        if (_loadingScreen == null)
        {
            _loadingScreen = GameObjectFactory.Build(StringResolver.ResolveString(85320435));
            _loadingScreen.name = StringResolver.ResolveString(85274654);
            _loadingScreen.SetActive(true);
            _loadingScreen.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85320378));

            _previousShortCutMode = ShortcutController.GetShortCutMode();
            ShortcutController.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
        }
    }

    public void HideLoading()
    {
        // Restores the saved mode on every call, even if no screen was shown.
        ShortcutController.SetShortCutMode(_previousShortCutMode);

        if (_loadingScreen != null)
        {
            UnityEngine.Object.Destroy(_loadingScreen);
        }
    }

    void OnRequestFailed(ServiceBehaviour serviceBehaviour)
    {
        HideLoading();
        ErrorWindow.ShowStandardErrorWindow(serviceBehaviour);
    }

    /// <summary>
    /// Ignored while suspended, so the list is not filled and no preview is built. _robotsLoaded
    /// then stays false, and the next Enter requests the list again.
    /// </summary>
    void OnRobotsLoaded(GetItemsConfigResponse response)
    {
        if (!_suspended)
        {
            _robots = response.items;
            _robotsLoaded = true;
            GetView().PopulateItemList(_robots);
            LoadSelectedRobot();
        }
    }

    /// <summary>
    /// Requests the selected robot only if no preview is built or the selection differs from the
    /// built one; otherwise it reapplies the name and hides the loading screen. The reply handler
    /// reads _selectedIndex when it runs, destroys the old preview before building the new one, and
    /// only then marks the model loaded. Example: with robot 2's preview built, selecting 5 sends a
    /// request, and the reply sets _loadedIndex to 5.
    /// </summary>
    void LoadSelectedRobot()
    {
        if (!_modelLoaded || _selectedIndex != _loadedIndex)
        {
            // Cleared before the request, so a repeated call while this request is pending sends
            // another one rather than reusing the old preview.
            _modelLoaded = false;
            ShowLoading();

            IItemDataRequest request = RequestFactory.Create<IItemDataRequest, uint>(_robots[(int)_selectedIndex].GetId());
            request.SetAnswer(new ServiceAnswer<RobotShopItemData>(data =>
            {
                DestroyPreviewCubes();

                MachineModel model = new MachineModel(data.data);
                BuildPreviewCubes(model);

                HideLoading();
                _modelLoaded = true;
                _loadedIndex = _selectedIndex;

                RecordEntry robot = _robots[(int)_selectedIndex];
                _propActivator.SetRobotName(robot.GetName());
                GetView().ShowRobotDetails(robot);
                _onRobotNameChanged(robot.GetName());
            }, OnRequestFailed));
            request.Execute();
        }
        else
        {
            RecordEntry robot = _robots[(int)_selectedIndex];
            _propActivator.SetRobotName(robot.GetName());
            HideLoading();
        }
    }

    public void SelectRobot(uint index)
    {
        _selectedIndex = index;
        LoadSelectedRobot();
    }

    public void ListenWallet()
    {
        Wallet.AddWalletChangedListener(OnWalletChanged);
    }

    /// <summary>
    /// Removes itself on its first call, so each ListenWallet arms a single check. If the selected
    /// robot's GetTypeId value is at most the new balance, it shows the confirmation dialog with
    /// that value; otherwise it shows the not-enough-money dialog.
    /// </summary>
    void OnWalletChanged(uint previousBalance, uint balance)
    {
        Wallet.RemoveWalletChangedListener(OnWalletChanged);

        RecordEntry robot = _robots[(int)_selectedIndex];

        if (robot.GetTypeId() <= balance)
        {
            GetView().ShowConfirmationDialog(robot.GetTypeId());
        }
        else
        {
            GetView().ShowNotEnoughMoneyDialog();
        }
    }

    public void PurchaseRobot()
    {
        GetView().CloseConfirmationDialog();
        ShowLoading();

        // Buys the robot whose preview is loaded, which can differ from the latest selection.
        uint robotId = _robots[(int)_loadedIndex].GetId();

        PurchaseRobotRequest request = RequestFactory.Create<PurchaseRobotRequest, uint>(robotId);
        request.SetAnswer(new ServiceAnswer<PurchaseRobotResponse>(OnRobotPurchased, OnRequestFailed));
        request.Execute();
    }

    public void CancelConfirmation()
    {
        GetView().CloseConfirmationDialog();
    }

    public void CloseNotEnoughMoney()
    {
        GetView().CloseNotEnoughMoneyDialog();
    }

    /// <summary>
    /// Takes the robot's name from _selectedIndex. Each cube count in the reply is stored, and the
    /// ids not yet unlocked are collected and unlocked in one call. The model flag is cleared and
    /// the preview destroyed so the next entry rebuilds it. After the garage data refresh,
    /// _returnToGarage is cleared before the garage screen is shown.
    /// </summary>
    void OnRobotPurchased(PurchaseRobotResponse response)
    {
        HideLoading();

        RecordEntry robot = _robots[(int)_selectedIndex];

        GarageSlotDependency item = new GarageSlotDependency(response.machineData);
        item.name = robot.GetName();
        item.robotTier = 0u;
        item.canBeRewarded = true;
        item.sunkCubes = response.cubeCounts;

        List<uint> itemsUnlocked = new List<uint>();

        foreach (KeyValuePair<uint, uint> cubeValue in response.cubeCounts)
        {
            CubeCountStore.SetCubeCount((CubeTypeID)cubeValue.Key, cubeValue.Value);

            if (!UnlockedItems.IsCubeUnlocked((CubeTypeID)cubeValue.Key))
            {
                itemsUnlocked.Add(cubeValue.Key);
            }
        }

        UnlockedItems.UnlockNodes(itemsUnlocked.ToArray()); //Sets all required nodes to unlocked state.

        GarageService.AddSlotCubes(item);
        GarageService.AddGarageSlot(item);
        GarageService.SelectGarageSlot(item);
        TierSink.SetValue(response.tier);
        Wallet.RefreshBalance();
        LoadingOverlay.RequestRemainingTime(true);

        _modelLoaded = false;
        DestroyPreviewCubes();

        GarageService.RefreshGarageData(() =>
        {
            _returnToGarage = false;
            ShortcutController.ShowScreen(GuiScreens.Garage, GuiInputType.Show);
            AnalyticsEvents.LogPrefixedValue(robot.GetName(), robot.GetTypeId());
        });
    }

    /// <summary>
    /// Builds one static cube per entry of the model's cube map, at its world position and
    /// rotation, and tracks each so DestroyPreviewCubes can remove it.
    /// </summary>
    void BuildPreviewCubes(MachineModel model)
    {
        foreach (CubeInfo cube in model.GetCubeMap().GetItems())
        {
            GameObject cubeObject = EditorCubeFactory.BuildStaticCube((CubeTypeID)cube.typeId, VoxelMath.ToWorldPosition(cube.gridLocation, TargetType.Player), CubeInfo.GetRotation(cube.rotationIndex), TargetType.Player);
            _previewCubes.Add(cubeObject);
        }
    }

    void DestroyPreviewCubes()
    {
        for (int i = 0; i < _previewCubes.Count; i++)
        {
            UnityEngine.Object.Destroy(_previewCubes[i]);
        }

        // Cleared after destroying, so Count is zero and OnResume does not try to show destroyed
        // objects.
        _previewCubes.Clear();
    }

    void HidePreviewCubes()
    {
        for (int i = 0; i < _previewCubes.Count; i++)
        {
            _previewCubes[i].SetActive(false);
        }
    }

    void ShowPreviewCubes()
    {
        for (int i = 0; i < _previewCubes.Count; i++)
        {
            _previewCubes[i].SetActive(true);
        }
    }

    public void OpenRobotUrl()
    {
        RecordEntry robot = _robots[(int)_loadedIndex];

        // The robot's extra string is opened as a URL, and only when it is not empty.
        if (!string.IsNullOrEmpty(robot.GetExtra()))
        {
            Application.OpenURL(robot.GetExtra());
        }
    }

    /// <summary>
    /// Sets _suspended so a pending list reply is ignored. The preview is only hidden, not
    /// destroyed, so OnResume can show it again.
    /// </summary>
    public void OnSuspend()
    {
        _suspended = true;
        HidePreviewCubes();
        HideLoading();
    }

    /// <summary>
    /// Shows the preview only if one exists; it does not restart a load that was in progress.
    /// </summary>
    public void OnResume()
    {
        _suspended = false;

        if (_previewCubes.Count > 0)
        {
            ShowPreviewCubes();
        }
    }
}
