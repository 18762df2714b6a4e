/// <summary>
/// Plain holder for a float min and max plus enabled, locked and visible flags, filled in by the
/// full constructor or left at defaults.
/// </summary>
internal sealed class TuningData {
	public float Min;
	public float Max;
	public bool Enabled;
	public bool Locked;
	public bool Visible;
    public TuningData(float min, float max, bool enabled, bool locked, bool visible) {
        Min = min;
        Max = max;
        Enabled = enabled;
        Locked = locked;
        Visible = visible;
    }
    public TuningData() {
    }
}
