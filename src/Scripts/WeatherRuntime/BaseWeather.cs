/*
 * Base weather behaviour whose setters do nothing; targetState holds the requested state and
 * changing marks a transition.
 */
using UnityEngine;

public class BaseWeather : MonoBehaviour
{
	public virtual void SetWeather(WeatherState target)
	{
	}

	public virtual void SetScaleParam(float param)
	{
	}

	public WeatherState targetState;

	public bool changing;
}
