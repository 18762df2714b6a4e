/// <summary>
/// Configures SpeedMonitor to take one sample at an interval of 10.
/// </summary>
internal sealed class DefaultTuning : SpeedMonitor
{
	protected override int GetSampleCount()
	{
		return 1;
	}

	protected override int GetSampleInterval()
	{
		return 10;
	}
}
