/// <summary>
/// Base for localized message tables. Each concrete T gets one lazily created instance, which holds
/// a two-column array of title and body keys plus an array of reason keys. Every getter turns the
/// enum argument into its integer value, uses that as the row or slot, and resolves the key through
/// Localization.Get. Init and InitReasons must run before the matching getters, or the arrays are
/// null.
/// </summary>
internal abstract class LocalizedStringTable<T> : IStringTable where T : class, new() {
	private static T _instance;
	private string[,] _entries;
	private string[] _reasons;
    protected LocalizedStringTable() {
    }
    public static T GetInstance() {
        if (_instance == null) {
            CreateInstance();
        }
        return _instance;
    }
    private static void CreateInstance() {
        // The new() constraint guarantees that T has the public parameterless constructor
        // Activator needs.
        _instance = (T)System.Activator.CreateInstance(typeof(T));
    }
    public void Init(string[,] entries) {
        _entries = entries;
    }
    public void InitReasons(string[] reasons) {
        _reasons = reasons;
    }
    public string GetTitle(System.Enum key) {
        // Column 0 holds the title key and column 1 holds the body key. An enum whose value is 2
        // reads row 2, so enum values must stay within the array's rows.
        return Localization.Get(_entries[System.Convert.ToInt32(key), 0]);
    }
    public string GetBody(System.Enum key) {
        return Localization.Get(_entries[System.Convert.ToInt32(key), 1]);
    }
    public string GetReason(System.Enum key) {
        // Reasons use a separate one-dimensional array indexed by the same integer conversion.
        return Localization.Get(_reasons[System.Convert.ToInt32(key)]);
    }
    public string Localize(string key) {
        return Localization.Get(key);
    }
}
