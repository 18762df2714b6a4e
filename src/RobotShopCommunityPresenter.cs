/// <summary>
/// Drives the community robot shop list and its model view. Pages are requested through a single
/// shared RobotSearchFilter, 100 items at a time. Each loaded item is checked by id against those
/// already seen, given catalog, favourite, ownership and level state, and appended to a growing
/// list that the list view redraws. Filter edits, finished rent transactions, submission removals
/// and abuse reports all restart paging from page 1, but only while the list view is active in the
/// hierarchy. Both Bind methods must run before any of these events fire.
/// </summary>
internal sealed class RobotShopCommunityPresenter : ComponentBase2 {
	/// <summary>
	/// _items keeps the loaded order, and list-view selection indices point into it. _loadedIds
	/// holds the same ids so that overlapping pages add nothing twice.
	/// </summary>
	private Wintellect.PowerCollections.BigList<CommunityItemModel> _items;
	private Wintellect.PowerCollections.Set<uint> _loadedIds;
	/// <summary>
	/// Becomes true once a page returns fewer than 100 entries. Its inverse is passed to ShowItems.
	/// </summary>
	private bool _reachedEnd;
	/// <summary>
	/// Set only by SelectItem(uint). Rent from the model view, submission removal and abuse
	/// reporting use it to pick from _items.
	/// </summary>
	private uint _selectedIndex;
	private uint _currentLevel;
	private Mothership.RobotShopCommunityListView _listView;
	private Mothership.RobotShopModelView _modelView;
	/// <summary>
	/// Set through PurchaseManager.tbt and cleared by tbr or by the model view closing. While it is
	/// set, it is reopened after every page load and takes precedence over the index when renting.
	/// </summary>
	private CommunityItemModel _selectedItem;
	private Svelto.ServiceLayer.IServiceRequestFactory _requestFactory;
	private TransactionService _transactionService;
	private IPlayerLevel _playerLevel;
	private IAmmoStore _catalog;
	private PurchaseManager _purchaseManager;
	private Mothership.RobotShopLoadingPresenter _loadingPresenter;
	private ShopDataProvider _dataProvider;
	private Mothership.IWallet _wallet;
	/// <summary>
	/// One filter instance serves every request, and both paging and filter edits change it in
	/// place.
	/// </summary>
	private RobotSearchFilter _filter;
    public RobotShopCommunityPresenter() {
        _filter = new RobotSearchFilter();
    }
    [Svelto.IoC.Inject]
    internal Svelto.ServiceLayer.IServiceRequestFactory RequestFactory {
		private get { return _requestFactory; }
		set { _requestFactory = value; }
    }
    [Svelto.IoC.Inject]
    internal TransactionService TransactionService {
		private get { return _transactionService; }
		set { _transactionService = value; }
    }
    [Svelto.IoC.Inject]
    internal IPlayerLevel PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
    }
    [Svelto.IoC.Inject]
    internal IAmmoStore Catalog {
		private get { return _catalog; }
		set { _catalog = value; }
    }
    [Svelto.IoC.Inject]
    internal PurchaseManager PurchaseManager {
		private get { return _purchaseManager; }
		set { _purchaseManager = value; }
    }
    [Svelto.IoC.Inject]
    internal Mothership.RobotShopLoadingPresenter LoadingPresenter {
		private get { return _loadingPresenter; }
		set { _loadingPresenter = value; }
    }
    [Svelto.IoC.Inject]
    internal ShopDataProvider DataProvider {
		private get { return _dataProvider; }
		set { _dataProvider = value; }
    }
    [Svelto.IoC.Inject]
    internal Mothership.IWallet Wallet {
		private get { return _wallet; }
		set { _wallet = value; }
    }
    /// <summary>
    /// Registers callbacks once after injection: opening the shop triggers a full Reload, and each
    /// completed rent transaction leads to a refresh.
    /// </summary>
    public void OnDependenciesInjected() {
        PlayerLevel.OnPlayerLevelChanged((uint level) => {
			_currentLevel = level;
        });
        PurchaseManager.tbp(HandleShopOpened);
        PurchaseManager.tbr(() => {
			_selectedItem = null;
        });
        PurchaseManager.tbt((CommunityItemModel item) => {
			_selectedItem = item;
			UpdateItemState(item);
        });
        TransactionService.AddRentCompletedListener(OnTransactionCompleted);
    }
    public void BindCommunityListView(Mothership.RobotShopCommunityListView listView) {
        _listView = listView;
        _listView.SetOnSelect(SelectItem);
        _listView.SetOnRent(RentItem);
        _listView.SetOnFilterChanged((ItemFilterState filterState) => {
			_filter.SetSortMode(filterState.SortMode);
			_filter.GetRobots().Clear();
			// Movement and weapon use 0 for no choice, so subtracting 1 gives a zero-based group
			// index, with -1 meaning unset. For example, movement 2 with weapon 0 adds every entry
			// of group 1, and both at 0 leave the robot list empty.
			int movementIndex = (int)filterState.Movement - 1;
			int weaponIndex = (int)filterState.Weapon - 1;
			bool hasMovement = movementIndex != -1;
			bool hasWeapon = weaponIndex != -1;
			if (hasMovement) {
				if (hasWeapon) {
					_filter.GetRobots().Add(RobotClassGroups.RobotGroups[movementIndex][weaponIndex]);
				} else {
					// The count comes from group 0, so every movement group needs at least that
					// many entries, or the indexer throws.
					int weaponCount = RobotClassGroups.RobotGroups[0].Count;
					for (int i = 0; i < weaponCount; i++) {
						_filter.GetRobots().Add(RobotClassGroups.RobotGroups[movementIndex][i]);
					}
				}
			} else if (hasWeapon) {
				int movementCount = RobotClassGroups.RobotGroups.Count;
				for (int i = 0; i < movementCount; i++) {
					_filter.GetRobots().Add(RobotClassGroups.RobotGroups[i][weaponIndex]);
				}
			}
			// Both limits are reset to -1 and stay there when Level is 0.
			_filter.SetMinLevel(-1);
			_filter.SetMaxLevel(-1);
			if (filterState.Level != 0u) {
				// Level tiers are one-based, and tier n runs from one above tier n-1's Value1 up
				// to its own Value1. With tier values 10 and 25, Level 2 gives min 11 and max 25,
				// while Level 1 gives 0 to 10.
				int levelIndex = (int)filterState.Level - 1;
				ValueSet levelRange = Catalog.__n099967b691801096d72e1857()[levelIndex];
				_filter.SetMaxLevel((int)levelRange.Value1);
				uint minLevel;
				if (levelIndex != 0) {
					minLevel = Catalog.__n099967b691801096d72e1857()[levelIndex - 1].Value1 + 1u;
				} else {
					minLevel = 0u;
				}
				_filter.SetMinLevel((int)minLevel);
			}
			_filter.SetOnlyAvailable(filterState.Locked);
			_filter.SetIncludeAll(filterState.Enabled);
			// The list reloads only while it is visible. Otherwise the edited filter is used at
			// the next Reload.
			RefreshIfVisible();
        });
        _listView.SetOnShowMore(LoadNextPage);
        _listView.OnClaimCommunityShopEarningsEvent += ClaimEarnings;
    }
    public void BindModelView(Mothership.RobotShopModelView modelView) {
        _modelView = modelView;
        _modelView.OnCloseRequestedEvent += ClearSelection;
        // Renting from the model view passes the last list index, but RentItem uses _selectedItem
        // instead whenever one is set.
        _modelView.OnRentRobotRequestedEvent += () => {
			RentItem(_selectedIndex);
        };
        _modelView.OnRemovePlayerShopSubmissionRequestedEvent += RemoveSubmission;
        _modelView.OnReportAbuseRequestedEvent += (string reason) => {
			LoadingPresenter.NotifyLoading();
			// The report reuses CubeTypeRecord: Id carries the selected item's id and Name carries
			// the reason text.
			CubeTypeRecord report = new CubeTypeRecord();
			report.Id = _items[(int)_selectedIndex].GetItem().GetId();
			report.Name = reason;
			AbuseReportRequest request = RequestFactory.Create<AbuseReportRequest, CubeTypeRecord>(report);
			// Success and failure both end in OnAbuseReported, so a failed report still ends
			// loading and refreshes the list.
			request.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<bool>((bool success) => {
				OnAbuseReported();
			}, (Svelto.ServiceLayer.ServiceBehaviour behaviour) => {
				OnAbuseReported();
			}));
			request.Execute();
        };
    }
    private void HandleShopOpened() {
        Reload();
    }
    private void OnTransactionCompleted(RobotRecord robot, TransactionResult result) {
        // The robot and result are ignored. RefreshIfVisible is handed to the catalog as a
        // callback instead of being called here.
        Catalog.__ne860b84a64fc5c94f66579c8(RefreshIfVisible);
    }
    private void Reload() {
        // Loading is signalled first. ResetAndLoad runs as a catalog callback, and earnings are
        // requested alongside it.
        LoadingPresenter.NotifyLoading();
        Catalog.__n4f5c5a5c7d579bf0a8abbaad(ResetAndLoad);
        Catalog.__na0575947d57f22235e403bd9();
        RefreshEarnings();
    }
    /// <summary>
    /// The shared failure path for the requests here: it clears the loading indicator, then shows
    /// the standard error window.
    /// </summary>
    private void HandleServiceError(Svelto.ServiceLayer.ServiceBehaviour behaviour) {
        LoadingPresenter.NotifyLoadingDone();
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }
    /// <summary>
    /// Starts a fresh listing: it clears the items and seen ids, resets paging to page 1 with size
    /// 100, and redraws the cost tiers before requesting. It requires BindCommunityListView to have
    /// run.
    /// </summary>
    private void ResetAndLoad() {
        _items = new Wintellect.PowerCollections.BigList<CommunityItemModel>();
        _loadedIds = new Wintellect.PowerCollections.Set<uint>();
        _reachedEnd = false;
        _filter.SetPageIndex(1u);
        _filter.SetPageSize(100u);
        _listView.ShowCostTiers(Catalog.__n099967b691801096d72e1857());
        RequestPage();
    }
    private void RefreshEarnings() {
        // The earnings button is disabled before each earnings request is sent.
        _listView.earningButton.isEnabled = false;
        EarningsInfoRequest request = RequestFactory.Create<EarningsInfoRequest>();
        request.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<ClaimShopEarningsAnswer>((ClaimShopEarningsAnswer answer) => {
			_listView.ShowEarnings(answer);
        }, HandleServiceError));
        request.Execute();
    }
    private void ClaimEarnings() {
        LoadingPresenter.NotifyLoading();
        ClaimEarningsRequest request = RequestFactory.Create<ClaimEarningsRequest>();
        request.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<ClaimShopEarningsAnswer>((ClaimShopEarningsAnswer answer) => {
			LoadingPresenter.NotifyLoadingDone();
			// After a successful claim, the popup shows the answer's values, and then both the
			// earnings and the wallet balance are refreshed.
			_listView.ShowCollectedEarningsPopup(answer.tqw, answer.tqu, answer.tqx, answer.tqv);
			RefreshEarnings();
			Wallet.RefreshBalance();
        }, HandleServiceError));
        request.Execute();
    }
    public void LoadNextPage() {
        RobotSearchFilter filter = _filter;
        // Advances the shared filter's page in place, so page 1 becomes 2, before the request is
        // built.
        filter.SetPageIndex(filter.GetPageIndex() + 1u);
        LoadingPresenter.NotifyLoading();
        RequestPage();
    }
    private void RequestPage() {
        // Each request is built from the current _filter. Results go to OnPageLoaded and failures
        // to HandleServiceError.
        ItemPageRequest request = RequestFactory.Create<ItemPageRequest, RobotSearchFilter>(_filter);
        request.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<ItemPageResponse>(OnPageLoaded, HandleServiceError));
        request.Execute();
    }
    private void OnPageLoaded(ItemPageResponse response) {
        System.Collections.Generic.List<CommunityItemModel> entries = response.entries;
        // A short page marks the end. With page size 100, 37 entries sets _reachedEnd, while
        // exactly 100 leaves show-more enabled even if no further items exist.
        if (entries.Count < 100) {
            _reachedEnd = true;
        }
        for (int i = 0; i < entries.Count; i++) {
            CommunityItemModel item = entries[i];
            // Only items whose id has not been seen get their state computed and are appended.
            if (!_loadedIds.Contains(item.GetItem().GetId())) {
                UpdateItemState(item);
                _loadedIds.Add(item.GetItem().GetId());
                _items.Add(item);
            }
        }
        // The whole accumulated list is passed every time, not only the new page.
        _listView.ShowItems(_items, !_reachedEnd);
        LoadingPresenter.NotifyLoadingDone();
        // A selection kept across reloads is opened again, which fetches its details once more.
        if (_selectedItem != null) {
            SelectItem(_selectedItem);
        }
    }
    /// <summary>
    /// Resolves the item's parent against the cost tiers, takes the favourite flag and timestamp
    /// from the catalog, and sets own-robot when the note equals the session user id. It sets
    /// level-reached when stock is at most _currentLevel, so stock 5 at level 5 counts as reached.
    /// </summary>
    private void UpdateItemState(CommunityItemModel item) {
        item.GetItem().ResolveParent(Catalog.__n099967b691801096d72e1857());
        System.DateTime dateTime;
        item.SetFavourite(Catalog.__n64bfde2b7febc403dca87d32(item.GetItem().GetId(), out dateTime));
        item.SetTimestamp(dateTime);
        item.SetOwnRobot(item.GetItem().GetNote().Equals(PlayerIOSession.GetInstance().GetUserId()));
        item.SetLevelReached((item.GetItem().GetStock() <= _currentLevel));
    }
    private void DisplayThumbnail(CommunityItemModel item, UnityEngine.Texture2D texture) {
        // A null item is ignored.
        if (item != null) {
            item.GetView().DisplayTexture(texture);
        }
    }
    private void SelectItem(uint index) {
        _selectedIndex = index;
        // The index comes from the list view and must lie within _items, or the indexer throws.
        SelectItem(_items[(int)_selectedIndex]);
    }
    private void SelectItem(CommunityItemModel item) {
        IItemDataRequest request;
        // The handler carries the chosen item through to ShowItemModel once the details answer
        // arrives.
        ItemDetailsHandler handler = new ItemDetailsHandler();
        handler.item = item;
        handler.owner = this;
        LoadingPresenter.NotifyLoading();
        request = RequestFactory.Create<IItemDataRequest, uint>(handler.item.GetItem().GetId());
        request.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<RobotShopItemData>(handler.HandleDetailsAnswer, HandleServiceError));
        request.Execute();
    }
    private void RentItem(uint index) {
        CommunityItemModel item = _selectedItem;
        if (item == null) {
            item = _items[(int)index];
        }
        // Favourite items start a Renew transaction and others a Rent, both with
        // default(DateTime).
        RobotShopTransaction transaction = new RobotShopTransaction(item.IsFavourite() ? Mothership.RobotShopTransactionType.Renew : Mothership.RobotShopTransactionType.Rent, item.GetItem(), default(System.DateTime));
        TransactionService.BeginTransaction(transaction);
    }
    private void ShowItemModel(CommunityItemModel item, RobotShopItemData data) {
        // A stock of 100 or more sets the flag passed to tbz, and 99 does not.
        bool hasEnoughStock = 100u <= item.GetItem().GetStock();
        PurchaseManager.tbz(data.data, item.GetItem().GetName(), true, hasEnoughStock);
        _modelView.ShowRobot(item, item.IsOwnRobot());
        LoadingPresenter.NotifyLoadingDone();
    }
    private void RefreshIfVisible() {
        // activeInHierarchy is false when the view or any of its parents is inactive, so hidden
        // lists are not reloaded.
        if (_listView.gameObject.activeInHierarchy) {
            LoadingPresenter.NotifyLoading();
            ResetAndLoad();
        }
    }
    private void RemoveSubmission() {
        LoadingPresenter.NotifyLoading();
        // Removes the submission of the item at _selectedIndex. On success it calls tcd and
        // refreshes the list.
        uint itemId = _items[(int)_selectedIndex].GetItem().GetId();
        SubmissionRemoveRequest request = RequestFactory.Create<SubmissionRemoveRequest, uint>(itemId);
        request.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<uint>((uint removedId) => {
			LoadingPresenter.NotifyLoadingDone();
			PurchaseManager.tcd();
			RefreshIfVisible();
        }, HandleServiceError));
        request.Execute();
    }
    private void OnAbuseReported() {
        LoadingPresenter.NotifyLoadingDone();
        PurchaseManager.tcd();
        RefreshIfVisible();
    }
    private void ClearSelection() {
        _selectedItem = null;
    }
    /// <summary>
    /// Pairs an item with the details callback, so the answer is shown for the item that was
    /// selected when the request began.
    /// </summary>
    private sealed class ItemDetailsHandler {
        internal CommunityItemModel item;
        internal RobotShopCommunityPresenter owner;
        public ItemDetailsHandler() {
        }
        internal void HandleDetailsAnswer(RobotShopItemData answer) {
            owner.ShowItemModel(item, answer);
        }
    }
}
