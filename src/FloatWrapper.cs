/// <summary>
/// Holds one read-only float, with a copy constructor that takes the value of another instance.
/// </summary>
internal sealed class FloatWrapper
{
    public readonly float Value;

    public FloatWrapper(float value)
    {
        this.Value = value;
    }

    public FloatWrapper(FloatWrapper other)
    {
        this.Value = other.Value;
    }
}
