/// <summary>
/// Stores an item index and id via Inject, then Execute passes that pair to the injected tracker
/// and to ShopStorage.SetItem, in that order; Inject must run first, or both values stay zero.
/// </summary>
internal sealed class ApplyRequestCommand : Svelto.Command.ICommand, Svelto.Command.IMultiInjectableCommand {
	private int _itemIndex;
	private uint _itemId;
	private IPlayerStatsTracker _hangarService;
	private ShopStorage _shopStorage;
    public ApplyRequestCommand() {
    }
    [Svelto.IoC.Inject]
    internal IPlayerStatsTracker HangarService {
		private get { return _hangarService; }
		set { _hangarService = value; }
    }
    [Svelto.IoC.Inject]
    internal ShopStorage ShopStorage {
		private get { return _shopStorage; }
		set { _shopStorage = value; }
    }
    public void Execute() {
        // The injected tracker must be a PitStatsTracker, since the as-cast otherwise gives null.
        PitStatsTracker hangarApi = HangarService as PitStatsTracker;
        hangarApi.__ne346f92d7eefd2cbe245505a(_itemIndex, _itemId);
        ShopStorage.SetItem(_itemIndex, _itemId);
    }
    public Svelto.Command.ICommand Inject(params object[] parameters) {
        // Unboxing casts: parameter 0 must be a boxed int and parameter 1 a boxed uint, or an
        // InvalidCastException is thrown.
        _itemIndex = (int)parameters[0];
        _itemId = (uint)parameters[1];
        return this;
    }
}
