/// <summary>
/// Two plain state holders. The first is unit stats: a record, an index and five unsigned figures,
/// each with a getter and setter. The second is a game mode state whose setters are private, so it
/// changes only through Configure, which sets every field at once and marks it ready.
/// </summary>
internal sealed class UnitStats {
	private UnitRecord _record;
	private int _index;
	private uint _health;
	private uint _armor;
	private uint _speed;
	private uint _range;
	private uint _cooldown;

	public UnitRecord GetRecord() {
		return _record;
	}

	public void SetRecord(UnitRecord record) {
		_record = record;
	}

	public int GetIndex() {
		return _index;
	}

	public void SetIndex(int index) {
		_index = index;
	}

	public uint GetHealth() {
		return _health;
	}

	public void SetHealth(uint health) {
		_health = health;
	}

	public uint GetArmor() {
		return _armor;
	}

	public void SetArmor(uint armor) {
		_armor = armor;
	}

	public uint GetSpeed() {
		return _speed;
	}

	public void SetSpeed(uint speed) {
		_speed = speed;
	}

	public uint GetRange() {
		return _range;
	}

	public void SetRange(uint range) {
		_range = range;
	}

	public uint GetCooldown() {
		return _cooldown;
	}

	public void SetCooldown(uint cooldown) {
		_cooldown = cooldown;
	}
}

/// <summary>
/// Until Configure is called, every flag reads false and the mode holds its default value.
/// </summary>
internal sealed class GameModeState {
	private bool _isActive;
	private uint _startTime;
	private GameModeType _mode;
	private bool _isReady;
	private bool _isTimeUp;

	public bool IsActive() {
		return _isActive;
	}

	private void SetActive(bool isActive) {
		_isActive = isActive;
	}

	public uint GetStartTime() {
		return _startTime;
	}

	private void SetStartTime(uint startTime) {
		_startTime = startTime;
	}

	public GameModeType GetMode() {
		return _mode;
	}

	private void SetMode(GameModeType mode) {
		_mode = mode;
	}

	public bool IsReady() {
		return _isReady;
	}

	private void SetReady(bool isReady) {
		_isReady = isReady;
	}

	public bool IsTimeUp() {
		return _isTimeUp;
	}

	private void SetTimeUp(bool isTimeUp) {
		_isTimeUp = isTimeUp;
	}

	/// <summary>
	/// The end time is used only for the time-up comparison and is not stored.
	/// </summary>
	public void Configure(bool isActive, uint startTime, uint endTime, GameModeType mode) {
		SetStartTime(startTime);
		SetActive(isActive);
		SetMode(mode);
		SetReady(true);
		// Time is up whenever start is not before end, so start 100 with end 100 gives true, and
		// start 90 with end 100 gives false.
		SetTimeUp(startTime >= endTime);
	}
}
