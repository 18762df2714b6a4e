/// <summary>
/// Reports Unity game time as server time; the setter discards any assigned value.
/// </summary>
internal sealed class UnityServerTimeClient : IServerTimeClient {
    public UnityServerTimeClient() {
    }
    public float time {
		get {
			return UnityEngine.Time.time;
        }
		set {
        }
    }
}
