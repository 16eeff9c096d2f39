// Sea weather; WaterWeatherController picks it from the rain and wind flags.
public enum WeatherState
{
	/// <summary>
	/// Values count from 0 in declaration order, so reordering renumbers them.
	/// </summary>
	Sunny,
	Rainy,
	Windy,
	RainyAndWindy
}
