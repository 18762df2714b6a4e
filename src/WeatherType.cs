/// <summary>
/// Weather options: none as the zero default, or snow.
/// </summary>
public enum WeatherType
{
	none,
	snow
}
