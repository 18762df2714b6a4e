/// <summary>
/// An AltitudeTracker whose tick interval is fixed at 10.
/// </summary>
sealed class PriorityCommand : AltitudeTracker
{
    protected override int GetTickInterval()
    {
        return 10;
    }
}
