/*
 * A singleton that, in Awake, instantiates the comunityWeather prefab as a child and forwards
 * weather state and ocean scale to it. state and isChangingState read from that instance and write
 * to it, so they need Awake to have run first. SetState maps two flags onto four WeatherState
 * values.
 */
using System;
using UnityEngine;

public class WaterWeatherController : SingletonMonoBehaviour<WaterWeatherController>
{
	public WeatherState state
	{
		get
		{
			return this.weather.targetState;
		}
		set
		{
			this.weather.SetWeather(value);
		}
	}

	public bool isChangingState
	{
		get
		{
			return this.weather.changing;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.weather = UnityEngine.Object.Instantiate<BaseWeather>(this.comunityWeather, base.transform).GetComponent<BaseWeather>();
	}

	public void SetState(bool rain, bool wind)
	{
		if (rain && wind)
		{
			this.state = WeatherState.RainyAndWindy;
		}
		else if (rain && !wind)
		{
			this.state = WeatherState.Rainy;
		}
		else if (!rain && wind)
		{
			this.state = WeatherState.Windy;
		}
		else if (!rain && !wind)
		{
			this.state = WeatherState.Sunny;
		}
	}

	/// <summary>
	/// Distances up to nearTownDistance give scaleParamMin. Beyond that, the excess over
	/// nearTownDistance divided by farTownDistance, capped at 1, interpolates toward scaleParamMax.
	/// With the defaults, dist 210 gives 175/350 = 0.5 and so 3, while any dist of 385 or more
	/// gives 5.
	/// </summary>
	public void SetScaleParam(float dist)
	{
		if (dist <= this.nearTownDistance)
		{
			this.weather.SetScaleParam(this.scaleParamMin);
			return;
		}
		dist -= this.nearTownDistance;
		float ratio = (dist >= this.farTownDistance) ? 1f : (dist / this.farTownDistance);
		float range = this.scaleParamMax - this.scaleParamMin;
		this.weather.SetScaleParam(this.scaleParamMin + range * ratio);
	}

	public float scaleParamMin = 1f;

	public float scaleParamMax = 5f;

	public float nearTownDistance = 35f;

	public float farTownDistance = 350f;

	[SerializeField]
	private BaseWeather comunityWeather;

	public BaseWeather weather;
}
