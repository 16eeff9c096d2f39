/*
 * Moves Ocean.Singleton's humidity toward the windPower of the requested state, one windScaleStep
 * every changeRate seconds. states and weatherParams are matched by index, so a state missing from
 * states gives -1 and the lookup throws. Between frames, SetScaleParam keeps the smallest scale
 * reported; Update applies it and resets the -1 sentinel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComunityOceanWeather : BaseWeather
{
	public override void SetWeather(WeatherState target)
	{
		// Asking again for the current target does not restart the transition.
		if (target != this.targetState)
		{
			this.targetState = target;
			this.targetID = this.states.IndexOf(this.targetState);
			this.changing = true;
		}
	}

	public override void SetScaleParam(float param)
	{
		if (this.scale == -1f)
		{
			this.scale = param;
		}
		else if (this.scale > param)
		{
			this.scale = param;
		}
	}

	private void Update()
	{
		if (this.scale != -1f)
		{
			Ocean.Singleton.scale = this.scale;
			this.scale = -1f;
		}
		if (this.changing)
		{
			this.timer += Time.deltaTime;
			// With the defaults, 0.001 per 0.1 s is 0.01 per second, so moving from 0 to 1 takes
			// about 100 seconds.
			if (this.timer >= this.changeRate)
			{
				this.timer = 0f;
				Ocean single_ocean = Ocean.Singleton;
				single_ocean.humidity = Mathf.MoveTowards(single_ocean.humidity, this.weatherParams[this.targetID].windPower, this.windScaleStep);
				if (single_ocean.humidity == this.weatherParams[this.targetID].windPower)
				{
					this.changing = false;
					this.timer = 0f;
				}
			}
		}
	}

	[SerializeField]
	private List<WeatherState> states;

	[SerializeField]
	private float changeRate = 0.1f;

	[SerializeField]
	private float windScaleStep = 0.001f;

	[SerializeField]
	private ComunityOceanWeather.WeatherParams[] weatherParams;

	private int targetID;

	private float timer;

	private float scale = -1f;

	[Serializable]
	public struct WeatherParams
	{
		public float windPower;
	}
}
