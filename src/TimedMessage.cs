/// <summary>
/// Plain pair of a text and a float duration, with no behaviour of its own.
/// </summary>
internal sealed class TimedMessage
{
    public string Text;
    public float Duration;
}
