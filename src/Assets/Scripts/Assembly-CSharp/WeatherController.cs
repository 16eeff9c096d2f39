/*
 * Drives the scene's sky, lighting, fog, rain, wind and water level from the saved map time, and
 * also hosts a debug cheat menu. Awake registers the static Singleton and sets up private material
 * copies. The static SetWeather runs every step of the weather logic: on hour passes it rerolls
 * rain, wind, fog and the water target, and on each call it blends the hourly colour tables into
 * the light, fog, ambient, sun, moon and skybox. The colours it writes are kept in Was_ fields,
 * which LateUpdate brightens while a lightning flash lasts and restores when it ends. SetLightPos
 * and SetLightPosMoon place the main light, and LateUpdate makes it follow the camera. The cheat
 * methods act on game state through other singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


// Token: 0x020000D7 RID: 215
public class WeatherController : MonoBehaviour
{
	/// <summary>
	/// Singleton is assigned first because SetLightPos, called at the end of this method, reads the
	/// main light through WeatherController.Singleton.
	/// </summary>
	private void Awake()
	{
		WeatherController.Singleton = this;
		// The stars material is copied so that the per-frame SetColor calls in SetWeather change
		// this instance only, not the shared asset.
		this.starsRenderer.material = UnityEngine.Object.Instantiate<Material>(this.starsMaterial);
		this.starsRenderer.enabled = true;

        // The initial rain and wind rolls use the Init chances (80 and 60). The disable flag is
        // checked afterwards, so it overrides both rolls.
        RAIN = GetWeatherByDay(RainInitChance);
        WIND = GetWeatherByDay(WindInitChance);
        if (isDisabledRainAndWind)
        {
            RAIN = WIND = false;
        }

        // SkyBoxMaterialTextures must hold at least one entry here, and at least four for the
        // random picks of 0 to 3 made in SetWeather.
        this.SetSkyBox(0);
		this.skyBoxRenderer.enabled = true;
		base.transform.position = Vector3.zero;
		// The light starts at rotZ 0.7 and rotX 0.25 so it has a position before SetWeather first
		// runs.
		WeatherController.SetLightPos(0.7f, 0.25f);


    }


	// Token: 0x06001258 RID: 4696 RVA: 0x00061124 File Offset: 0x0005F324
	private  void Start()
	{
		// The ocean colour is cached in Start, after every Awake has run, and becomes the base
		// that SetWeather lightens toward white at night.
		this.originalOceanColor = Ocean.Singleton.surfaceColor;
	}

	// Token: 0x0400112B RID: 4395
	private bool toLogCameraIsNull = true;

    // Token: 0x0600125C RID: 4700 RVA: 0x00061218 File Offset: 0x0005F418
    private void LateUpdate()
    {
        // While the camera is missing, the error is logged only on the first frame of each missing
        // stretch. The flag is set again once a camera is found.
        if (H_camera.CurCamera == null)
        {
            if (this.toLogCameraIsNull)
            {
                Log.OutError("WeatherController.LateUpdate() H_camera.CurCamera is null");
                this.toLogCameraIsNull = false;
            }

            return;
        }

        this.toLogCameraIsNull = true;

        if (H_camera.CurCamera == null)
        {
            Log.OutDebugError("WheaterController.LateUpdate() CurCamera is Null");
            return;
        }
        // The light follows the camera on the horizontal plane with y zeroed and then adds the
        // LightPos offset, so the light direction is the same wherever the camera moves.
        Vector3 position = H_camera.CurCamera.transform.position;
        position.y = 0f;
        this.mainLight.transform.position = position + WeatherController.LightPos;
        // Flashlight holds the seconds of flash left. It counts down by frame time, and on
        // reaching zero the base colours kept by SetWeather are put back.
        if (WeatherController.Flashlight > 0f)
        {
            WeatherController.Flashlight -= Time.deltaTime;
            if (WeatherController.Flashlight <= 0f)
            {
                this.mainLight.color = WeatherController.Was_LightGamma;
                RenderSettings.fogColor = WeatherController.Was_FogGamma;
                this.currentSkyBoxMaterial.SetColor("_Tint", WeatherController.Was_FogGamma);
                RenderSettings.ambientLight = WeatherController.Was_ShadowsGamma;
                return;
            }
            // The flicker is rerolled every 0.02 to 0.07 seconds. FlashLight sets FlashMicroTimer
            // to 0, so the first frame of a new flash rerolls at once.
            WeatherController.FlashMicroTimer -= Time.deltaTime;
            if (WeatherController.FlashMicroTimer < 0f)
            {
                WeatherController.FlashMicroTimer = UnityEngine.Random.Range(0.02f, 0.07f);
                // The brightness is drawn from 0.2 to 2.5 times the flash time left, so it fades
                // as the flash runs down. For example, with Flashlight at 1.0 the range is 0.2 to
                // 2.5, and a draw of 2.3 is above the cap, so it is replaced by a value from 1.7
                // to 2.
                WeatherController.FlashFadingAndRandomizing = UnityEngine.Random.Range(WeatherController.Flashlight * 0.2f, WeatherController.Flashlight * 2.5f);
                if (WeatherController.FlashFadingAndRandomizing > 2f)
                {
                    WeatherController.FlashFadingAndRandomizing = UnityEngine.Random.Range(1.7f, 2f);
                }
                // The flash colour is slightly blue: red 0.9 and green 0.95 of the brightness,
                // with full blue.
                WeatherController.FlashColorAddon = new Color(WeatherController.FlashFadingAndRandomizing * 0.9f, WeatherController.FlashFadingAndRandomizing * 0.95f, WeatherController.FlashFadingAndRandomizing, 1f);
            }
            // The flash is added on top of the base colours SetWeather last stored. The light
            // takes the full flash, the fog and skybox tint take 0.2 of it, and the ambient light
            // takes 0.4.
            this.mainLight.color = WeatherController.Was_LightGamma + WeatherController.FlashColorAddon;
            RenderSettings.fogColor = WeatherController.Was_FogGamma + WeatherController.FlashColorAddon * 0.2f;
            if (this.currentSkyBoxMaterial != null)
            {
                this.currentSkyBoxMaterial.SetColor("_Tint", WeatherController.Was_FogGamma + WeatherController.FlashColorAddon * 0.2f);
            }
            RenderSettings.ambientLight = WeatherController.Was_ShadowsGamma + WeatherController.FlashColorAddon * 0.4f;
        }
    }

    /// <summary>
    /// Swaps the skybox to a fresh copy of the material at the given index. The previous copy is
    /// destroyed first, so only one copy is ever alive at a time, and SetWeather can tint it
    /// without touching the shared asset.
    /// </summary>
    public void SetSkyBox(int targetSkyBox)
	{
		// Удаляем предыдущий материал, если он существует
		if (currentSkyBoxMaterial != null)
		{
			UnityEngine.Object.Destroy(currentSkyBoxMaterial);
		}
		// Создаем новый экземпляр материала
		currentSkyBoxMaterial = UnityEngine.Object.Instantiate(SkyBoxMaterialTextures[targetSkyBox]);
		// Применяем новый материал к рендереру
		skyBoxRenderer.material = currentSkyBoxMaterial;
	}

	// Token: 0x0600125E RID: 4702 RVA: 0x00061410 File Offset: 0x0005F610
	public static void SetLightPos(float rotZ_PI, float rotX_PI)
	{
		// Both angles are in radians. Light_RotZ is kept, and Bokeh receives it negated and scaled
		// by 57.29578 (180/π), turning radians into degrees.
		WeatherController.Light_RotZ = rotZ_PI;
		BokehDirt.Light_RotZ_For_Bokeh = -WeatherController.Light_RotZ * 57.29578f;
		WeatherController.Light_RotX = rotX_PI;
		float num = Mathf.Cos(rotX_PI);
		// The shadow test reads LightPos before this call overwrites it, so it reflects the
		// previous position. Hard shadows are on only when that old y exceeds about 3.37, since
		// 3.37 × 0.15 − 0.5 is just above 0.005.
		float num2 = WeatherController.LightPos.y * 0.15f - 0.5f;
		num2 = Mathf.Clamp01(num2);
		WeatherController.Singleton.mainLight.shadows = ((num2 > 0.005f) ? LightShadows.Hard : LightShadows.None);
		// The light is placed on a sphere of radius 70: rotX sets the elevation through sin, and
		// rotZ sets the horizontal direction scaled by cos(rotX). It is then raised by 10.
		WeatherController.LightPos = new Vector3(-Mathf.Sin(rotZ_PI) * num, Mathf.Sin(rotX_PI), Mathf.Cos(rotZ_PI) * num) * 70f;
		WeatherController.LightPos.y = WeatherController.LightPos.y + 10f;
		// The light faces from LightPos back toward the origin, so its direction does not depend
		// on where LateUpdate later moves it.
		WeatherController.Singleton.mainLight.transform.rotation = Quaternion.LookRotation(-WeatherController.LightPos);
	}

	// Token: 0x0600125F RID: 4703 RVA: 0x000614D8 File Offset: 0x0005F6D8
	public static void SetLightPosMoon(float rotZ_PI, float rotX_PI)
	{
		// Same bookkeeping and shadow test as SetLightPos, also based on the previous LightPos.y.
		// Only the position formula differs: rotX drives the x and y terms at multiples 5 and 15,
		// and the y term is scaled by 0.2.
		WeatherController.Light_RotZ = rotZ_PI;
		BokehDirt.Light_RotZ_For_Bokeh = -WeatherController.Light_RotZ * 57.29578f;
		WeatherController.Light_RotX = rotX_PI;
		float num = WeatherController.LightPos.y * 0.15f - 0.5f;
		num = Mathf.Clamp01(num);
		WeatherController.Singleton.mainLight.shadows = ((num > 0.005f) ? LightShadows.Hard : LightShadows.None);
		WeatherController.LightPos = new Vector3(-Mathf.Sin(rotX_PI * 5f), Mathf.Sin(rotX_PI * 15f) * 0.2f, Mathf.Cos(rotZ_PI)) * 70f;
		WeatherController.LightPos.y = WeatherController.LightPos.y + 10f;
		WeatherController.Singleton.mainLight.transform.rotation = Quaternion.LookRotation(-WeatherController.LightPos);
	}

	// Token: 0x06001260 RID: 4704 RVA: 0x000615A0 File Offset: 0x0005F7A0
	public static void FlashLight(float PowerMin, float PowerMax)
	{
		// When lightning is turned off in the saved settings, no flash starts. Rain still calls
		// this method on its timer.
		if (!SingletonMonoBehaviour<SavesManager>.Instance.Settings.lightnings)
		{
			return;
		}
		WeatherController.Flashlight = UnityEngine.Random.Range(PowerMin, PowerMax);
		WeatherController.FlashMicroTimer = 0f;
	}

	// Token: 0x06001261 RID: 4705 RVA: 0x000615D8 File Offset: 0x0005F7D8
	public static void SetWeather(bool hourpass = false)
	{
		// A pending water-level change holds WaterChanger at a target of 0.05, and HighWATER flips
		// only once the value equals exactly 0.05. Otherwise the target is 0.5 during an abordage,
		// 0.33 in town or on map 3, and 1 elsewhere.
		if (WeatherController.HighWATER != WeatherController.TargHightWATER)
		{
			H_math.Fade(ref WeatherController.WaterChanger, 0.05f, 0.05f, false);
			if (WeatherController.WaterChanger == 0.05f)
			{
				WeatherController.HighWATER = WeatherController.TargHightWATER;
			}
		}
		else if (T_Core.MyShip != null && T_Core.MyShip.UnderAbordage != null)
		{
			H_math.Fade(ref WeatherController.WaterChanger, 0.5f, 0.2f, false);
		}
		else if (Events.InTown || SavesManager.Profile.map.currentMapNumber == 3)
		{
			H_math.Fade(ref WeatherController.WaterChanger, 0.33f, 0.25f, false);
		}
		else
		{
			H_math.Fade(ref WeatherController.WaterChanger, 1f, 0.05f, false);
		}
		// Time is read as hours; the range checks below treat 5 to 7 as dawn and 4 to 23 as
		// daytime.
		float time = SavesManager.Profile.map.time;
		if (hourpass)
		{
            // With the disable flag set, both previous-state values are captured as false, so a
            // change check later in this block compares against false.
            if (isDisabledRainAndWind)
            {
                RAIN = WIND = false;
            }

			bool wind_prew = WeatherController.WIND;
			bool rain_prew = WeatherController.RAIN;
			// The target water level comes from NewGlobalMap.waterIndex at the grid cell under the
			// player ship. T_Core.MyShip must be non-null on every hour pass.
			WeatherController.TargHightWATER = NewGlobalMap.waterIndex[NewGlobalMap.WrldToGridX((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD), NewGlobalMap.WrldToGridY((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD)];
			// Town and map 3 never get high water.
			if (Events.InTown || SavesManager.Profile.map.currentMapNumber == 3)
			{
				WeatherController.TargHightWATER = false;
			}
			// When the global map is not shown, rain uses the 60 chance and the result goes to
			// H_Network.SendRain. When it is shown, the 50 chance is used and nothing is sent.
			if (!NewGlobalMap.MapShowed)
			{
				WeatherController.RAIN = GetWeatherByDay(WeatherController.RainHourPassNetChance);
				H_Network.SendRain();
			}
			else
			{
				WeatherController.RAIN = GetWeatherByDay(WeatherController.RainHourPassChance);
			}
			// High water always forces wind, whatever the roll.
			WeatherController.WIND = (GetWeatherByDay(WeatherController.WindHourPassChance) || WeatherController.HighWATER);
			// Either torn panel showing forces both rain and wind. Otherwise, any ship with
			// FracIndex 3 and artefact 6 in both of its first two slots forces rain.
			if (H_Network.singletone.torn1.showed || H_Network.singletone.torn2.showed)
			{
				WeatherController.RAIN = true;
				WeatherController.WIND = true;
			}
			else
			{
				Ship[] shipsArray = Ship.ShipsArray;
				for (int i = 0; i < shipsArray.Length; i++)
				{
					Ship ship = shipsArray[i];
					if (ship.FracIndex == 3 && ship.ArtefactOnBoard[0] == 6 && ship.ArtefactOnBoard[1] == 6)
					{
						WeatherController.RAIN = true;
						break;
					}
				}
			}

            // This check runs after every forcing rule above, so the disable flag overrides them
            // all before the state goes to WaterWeatherController.
            if (isDisabledRainAndWind)
            {
                RAIN = WIND = false;
            }

            SingletonMonoBehaviour<WaterWeatherController>.Instance.SetState(WeatherController.RAIN, WeatherController.WIND);
			// A fresh random skybox (0 to 3, since the integer Range excludes its maximum) is
			// chosen only when rain starts, not while it continues.
			if (!rain_prew && WeatherController.RAIN)
			{
                TargetSkyBox = UnityEngine.Random.Range(0, 4);
			}

            if (wind_prew != WeatherController.WIND || rain_prew != WeatherController.RAIN)
			{
				// The camera's child 0 is treated as the rain emitter and child 1 as the wind
				// emitter. Only child 0 is checked for a ParticleSystem, so child 1 must exist
				// whenever child 0 has one.
				if (H_camera.CurCamera.transform.childCount != 0 && H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null)
				{
					H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = WeatherController.RAIN;
					H_camera.CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = WeatherController.WIND;
				}
			}
			// Fog target builds up from a base of 0.03 to 0.045, plus 0.01 for wind and 0.015 for
			// rain. At dawn it adds 0.05, another 0.05 half the time, and 0.07 with a 30% chance
			// between 5.5 and 6.5. The largest result is 0.045 + 0.01 + 0.015 + 0.05 + 0.05 + 0.07
			// = 0.24.
			WeatherController.FogPowerTarg = UnityEngine.Random.Range(0.03f, 0.045f);

			if (WeatherController.WIND)
            {
                WeatherController.FogPowerTarg += 0.01f;
            }
            if (WeatherController.RAIN)
            {
                WeatherController.FogPowerTarg += 0.015f; 
            }

			if (time >= 5f && time <= 7f)
			{
				WeatherController.FogPowerTarg += 0.05f;
				if (UnityEngine.Random.Range(0, 100) < 50)
				{
					WeatherController.FogPowerTarg += 0.05f;
				}
				if (time >= 5.5f && time <= 6.5f && UnityEngine.Random.Range(0, 100) < 30)
				{
					WeatherController.FogPowerTarg += 0.07f;
				}
			}
			// Weather values for other systems: precision offset is 1, minus 0.05 for wind and
			// 0.15 for rain, giving 0.8 with both. Fire time is 6, or 3 in rain.
			WeatherController.WEA_FireTime = 6f;
			WeatherController.WEA_PrecissinOffset = 1f;
			if (WeatherController.WIND)
			{
				WeatherController.WEA_PrecissinOffset -= 0.05f;
			}
			if (WeatherController.RAIN)
			{
				WeatherController.WEA_PrecissinOffset -= 0.15f;
				WeatherController.WEA_FireTime = 3f;
			}
		}
		// These fades run on every call, not just on hour passes, so RainPower and WindPower
		// follow the booleans gradually.
		if (WeatherController.RAIN)
		{
			H_math.Fade(ref WeatherController.RainPower, 1f, 0.1f, false);
		}
		else
		{
			H_math.Fade(ref WeatherController.RainPower, 0f, 0.1f, false);
		}
		if (WeatherController.WIND)
		{
			H_math.Fade(ref WeatherController.WindPower, 1f, 0.1f, false);
		}
		else
		{
			H_math.Fade(ref WeatherController.WindPower, 0f, 0.1f, false);
		}

        // With the disable flag set, fog is zeroed outright rather than faded.
        if (isDisabledRainAndWind)
        {
            FogPower = FogPowerTarg = 0f;
        }

		H_math.Fade(ref WeatherController.FogPower, WeatherController.FogPowerTarg, 0.007f, false);
		RenderSettings.fogDensity = WeatherController.FogPower;
		// The sun angle is a linear function of the hour: it is 0 at 1.5 and grows more negative
		// by H_math.PI every 12 hours. num2 is the elevation passed to the light.
		float num = -(time - 1.5f) / 12f * H_math.PI;
		float num2 = -Mathf.Sin(num + H_math.PI05) * 0.3f + 0.05f;
		// On the global map, a fixed angle is used at any hour, so the map light does not move.
		if (NewGlobalMap.MapShowed)
		{
			num = H_math.PI * -1.375f;
			num2 = -Mathf.Sin(num + H_math.PI05) * 0.3f + 0.15f;
			WeatherController.SetLightPos(num, num2);
		}

        // Between 4 and 23 the sun sprite is shown; outside that range the moon path is used. On
        // the global map, the light placement above is kept in both cases.
        if (time > 4f && time < 23f)
        {
            if (!NewGlobalMap.MapShowed)
            {
                WeatherController.SetLightPos(num, num2);
            }

            WeatherController.Singleton.Sun.gameObject.SetActive(true);
            WeatherController.Singleton.MoonHalf.gameObject.SetActive(false);
            WeatherController.Singleton.Moon.gameObject.SetActive(false);
        }
        else
        {
            num2 = Mathf.Sin(num + H_math.PI) * 0.3f + 0.05f;
            WeatherController.Singleton.Sun.gameObject.SetActive(false);
            if (!NewGlobalMap.MapShowed)
            {
                WeatherController.SetLightPosMoon(num + H_math.PI, num2);
            }

            // Days 12 to 18 show the full moon sprite; all other days show the half moon.
            int day = (int)SavesManager.Profile.map.day;
            if (day < 19 && day > 11)
            {
                WeatherController.Singleton.MoonHalf.gameObject.SetActive(false);
                WeatherController.Singleton.Moon.gameObject.SetActive(true);
            }
            else
            {
                WeatherController.Singleton.MoonHalf.gameObject.SetActive(true);
                WeatherController.Singleton.Moon.gameObject.SetActive(false);
            }
        }
		// Colour tables are read by whole hour. For time 13.25: i2 is 13, index2 is 12, and time2
		// is 0.25, so each colour is 0.75 × entry 12 + 0.25 × entry 13. For time 0.5, index2 wraps
		// from −1 to 23. Each table needs 24 entries.
		int i2 = (int)time;
		if (i2 > 23)
		{
            i2 -= 24;
		}
		int index2 = i2 - 1;
		if (index2 == -1)
		{
			index2 = 23;
		}
		float time2 = Mathf.Repeat(time, 1f);
		// On the global map, the colours are exactly the hour-18 entries, because time2 is 0.
		if (NewGlobalMap.MapShowed)
		{
			index2 = 17;
			i2 = 18;
			time2 = 0f;
		}
		Color color = WeatherController.Singleton.HoursColor_Light[index2] * (1f - time2) + WeatherController.Singleton.HoursColor_Light[i2] * time2;
		Color color2 = WeatherController.Singleton.HoursColor_HAZE[index2] * (1f - time2) + WeatherController.Singleton.HoursColor_HAZE[i2] * time2;
		Color color3 = WeatherController.Singleton.HoursColor_Fog[index2] * (1f - time2) + WeatherController.Singleton.HoursColor_Fog[i2] * time2;
		Color color4 = WeatherController.Singleton.HoursColor_Shadow[index2] * (1f - time2) + WeatherController.Singleton.HoursColor_Shadow[i2] * time2;
		// Haze alpha is saved because the rain blend below also alters alpha. Color.grey plus
		// Color.black has alpha 2.
		float a = color2.a;
		if (WeatherController.RainPower > 0f)
		{
			// At full rain each colour becomes 0.4 × itself plus 0.3 × (grey + black), which is
			// (0.15, 0.15, 0.15) in RGB. This darkens and greys the scene in proportion to
			// RainPower.
			color = color * (1f - WeatherController.RainPower * 0.6f) + (Color.grey + Color.black) * (WeatherController.RainPower * 0.3f);
			color2 = color2 * (1f - WeatherController.RainPower * 0.6f) + (Color.grey + Color.black) * (WeatherController.RainPower * 0.3f);
			color3 = color3 * (1f - WeatherController.RainPower * 0.6f) + (Color.grey + Color.black) * (WeatherController.RainPower * 0.3f);
			color4 = color4 * (1f - WeatherController.RainPower * 0.6f) + (Color.grey + Color.black) * (WeatherController.RainPower * 0.3f);
		}
		color2.a = a;
		// Star alpha grows as the night elevation num2 falls below zero, and rain lowers it by up
		// to 0.6.
		WeatherController.Singleton.starsRenderer.material.SetColor("_Tint", new Color(0f, 0f, 0f, -num2 * 5f - WeatherController.RainPower * 0.6f));
		// Both moon sprites use a fixed grey with the hourly haze alpha. The sun takes the haze
		// colour at full alpha, and the haze sprite takes 0.8 of that alpha.
		WeatherController.Singleton.MoonHalf.color = (WeatherController.Singleton.Moon.color = new Color(0.6f, 0.6f, 0.6f, color2.a));
		WeatherController.Singleton.Sun.color = color2;
		color2.a *= 0.8f;
		WeatherController.Singleton.Haze.color = color2;
		WeatherController.Singleton.mainLight.color = color;
		RenderSettings.fogColor = color3;

        if (isDisabledRainAndWind)
        {
            TargetSkyBox = 0;
        }

		// A skybox change crossfades: SwitchSkyProc rises to 1, the material is swapped, and then,
		// with current equal to target, it falls back to 0. CurrentSkyBox starts at −1, so the
		// first call always runs one swap.
		if (WeatherController.TargetSkyBox != WeatherController.CurrentSkyBox)
		{
			H_math.Fade(ref WeatherController.SwitchSkyProc, 1f, 0.07f, false);
			if (WeatherController.SwitchSkyProc == 1f)
			{
				WeatherController.CurrentSkyBox = WeatherController.TargetSkyBox;
				WeatherController.Singleton.SetSkyBox(WeatherController.TargetSkyBox);
			}
		}
		else
		{
			H_math.Fade(ref WeatherController.SwitchSkyProc, 0f, 0.07f, false);
		}
		// SwitchSkyProc is written into the tint alpha, which drives the crossfade.
		color3.a = WeatherController.SwitchSkyProc;
		WeatherController.Singleton.currentSkyBoxMaterial.SetColor("_Tint", color3);
		RenderSettings.ambientLight = color4;
		// These are the base colours that LateUpdate adds the flash to and restores when a flash
		// ends.
		WeatherController.Was_LightGamma = color;
		WeatherController.Was_FogGamma = color3;
		WeatherController.Was_ShadowsGamma = color4;

        if (isDisabledRainAndWind)
        {
            RAIN = false;
        }

		// While raining, the lightning timer counts down by frame time. When it expires, a flash
		// of 0.3 to 1.2 seconds starts, and the timer resets to 2, 3 or 4, because the integer
		// Range excludes its maximum.
		if (WeatherController.RAIN)
		{
			WeatherController.Flash -= Time.deltaTime;
			if (WeatherController.Flash < 0f)
			{
				WeatherController.FlashLight(0.3f, 1.2f);
				WeatherController.Flash = UnityEngine.Random.Range(2, 5);
			}
		}
		WeatherController.Was_LightGamma = color;
		WeatherController.Was_FogGamma = color3;
		WeatherController.Was_ShadowsGamma = color4;
		// The Lerp factor is −1 + 2 × |time − 12| / 12, which Color.Lerp clamps to 0..1. The ocean
		// keeps its base colour from 6 to 18, then whitens fully by hour 0 or 24. For example, at
		// hour 3 the factor is 0.5.
		Ocean.Singleton.surfaceColor = Color.Lerp(WeatherController.Singleton.originalOceanColor, Color.white, -1f + 2f * Mathf.Abs(time - 12f) / 12f);
	}


	// Token: 0x06001262 RID: 4706 RVA: 0x00061EB8 File Offset: 0x000600B8
	private static bool GetWeatherByDay(float weatherNormalChance)
	{
		// Between hours 9 and 18, the chance is multiplied by WeatherChancesDayCoef. With that set
		// to 1, day and night chances are equal. If SavesManager or its profile is missing, the
		// plain chance is used.
		float weatherChance = SingletonMonoBehaviour<SavesManager>.Instance != null && SavesManager.Profile != null && SavesManager.Profile.map.IsTimeInRange(9f, 18f) ? (weatherNormalChance * WeatherController.WeatherChancesDayCoef) : weatherNormalChance;
		// The roll succeeds when RandomExtra.Range1To100Float() is at most the chance.
		return RandomExtra.Range1To100Float() <= weatherChance;
	}

	// Token: 0x06001265 RID: 4709 RVA: 0x00061F74 File Offset: 0x00060174
	public void RunCheat(int cheatID)
	{
	}

	// Token: 0x06001266 RID: 4710 RVA: 0x00061F80 File Offset: 0x00060180
	private void RunCheat(WeatherController.Cheat cheat)
	{
		// Each cheat acts directly on shared game state. Cases that break instead of returning,
		// and the ClearRateMe and daily-reward cases, end with no further effect.
		switch (cheat)
		{
		case WeatherController.Cheat.DamageEveryone:
		{
			// Every Ship-tagged object except the player's own ship is damaged. Skeletons are
			// damaged only when they are non-null and not allies.
			foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("Ship"))
			{
				Ship component = gameObject.GetComponent<Ship>();
				if (component && !component.is_Me)
				{
					component.DamageShip(100, 250, 140, 0, true, true);
				}
			}
			if (Explore.AllEnemOrAllay != null)
			{
				foreach (Skeleton skeleton in Explore.AllEnemOrAllay)
				{
					if (skeleton != null && !skeleton.Allay)
					{
						skeleton.DamageIt(300f, false, true, null, true);
					}
				}
				return;
			}
			break;
		}
		case WeatherController.Cheat.IncreaceFrac:
			// Standing changes by 200 for fractions 0 and 2 through 8; fraction 1 is not included.
			SavesManager.Fractions.ChangeFrac2Player(0, 200);
			SavesManager.Fractions.ChangeFrac2Player(2, 200);
			SavesManager.Fractions.ChangeFrac2Player(3, 200);
			SavesManager.Fractions.ChangeFrac2Player(4, 200);
			SavesManager.Fractions.ChangeFrac2Player(5, 200);
			SavesManager.Fractions.ChangeFrac2Player(6, 200);
			SavesManager.Fractions.ChangeFrac2Player(7, 200);
			SavesManager.Fractions.ChangeFrac2Player(8, 200);
			return;
		case WeatherController.Cheat.Repair:
			// HEAL_SHIP is called four times in a row.
			T_Core.HEAL_SHIP(false);
			T_Core.HEAL_SHIP(false);
			T_Core.HEAL_SHIP(false);
			T_Core.HEAL_SHIP(false);
			return;
		case WeatherController.Cheat.AddMoney:
			// The money grant is also reported to analytics as income from "Cheat".
			SavesManager.Profile.ChangePiastres(10000, false, false);
			Analytics.singletone.EventPiastrIn("Cheat", 10000.ToString());
			return;
		case WeatherController.Cheat.DamageSelf:
			T_Core.MyShip.DamageShip(150, 350, 450, 0, true, false);
			return;
		case WeatherController.Cheat.HideUI:
			NEW_UI_aditional.ToggleUiDisplay();
			return;
		case WeatherController.Cheat.SlowMo:
			H_Core.ToggleSlowMo();
			return;
		case WeatherController.Cheat.RunTutorial:
			H_Menu.singletone.MM_PlayTutorial();
			Settings_mobile.singletone.Close();
			Settings_mobile.singletone.Close_btn.SetActive(false);
			H_Settings.singletone.CloseSettings();
			return;
		case WeatherController.Cheat.ShopAllItems:
			// Only in town, the town sale list is replaced by every non-null item in the loaded
			// item list.
			if (Events.InTown)
			{
				List<Tovar> list = new List<Tovar>();
				for (int j = 0; j < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; j++)
				{
					Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[j];
					if (tovar != null)
					{
						list.Add(tovar);
					}
				}
				Events.InTown_sale_list = list.ToArray();
				return;
			}
			break;
		case WeatherController.Cheat.GetItem:
		{
			string text = this.chTovarId.text;
			// The item is looked up by _ID equal to the input text. Nothing is added if no item
			// matches or the amount text does not parse as an int.
			Tovar tovar2 = ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID.Equals(text));
			int num2 = 0;
			if (tovar2 != null && int.TryParse(this.chTovarAmount.text, out num2))
			{
				SavesManager.Profile.AddTovarUNIVERSAL(tovar2._SysIndex, num2, 0, false, true);
			}

			break;
		}
		case WeatherController.Cheat.GetAchievement:
		{
			// Unlocks one random achievement from those not yet unlocked; nothing happens if all
			// are unlocked.
			List<Achievement> list2 = new List<Achievement>();
			foreach (object obj in Enum.GetValues(typeof(Achievement)))
			{
				Achievement achievement = (Achievement)obj;
				if (!H_Achieves.singletone.IsAchUnlocked(achievement))
				{
					list2.Add(achievement);
				}
			}
			if (list2.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, list2.Count);
				H_Achieves.singletone.UnlockAchieve(list2[index], true, false);
				return;
			}
			break;
		}
		case WeatherController.Cheat.LandTest:
			Explore.ExploreSignal = true;
			return;
		case WeatherController.Cheat.PushNotification:
			LocalNotification.SendNotification(1, 1000L, "Test", "I like turtles", true, true, true);
			return;
		case WeatherController.Cheat.TurnOnOffAspid:
			// canonballsShoot is raised to at least 1 so the toggle below never sets the counter
			// to 0 on both branches.
			if (SavesManager.Statictics.canonballsShoot < 1)
			{
				SavesManager.Statictics.canonballsShoot = 1;
			}
			// Toggles SNAKE_pois_canonb between 0 and the shot count, then recalculates reputation
			// from the changed statistics.
			if (SavesManager.Statictics.SNAKE_pois_canonb >= 100)
			{
				SavesManager.Statictics.SNAKE_pois_canonb = 0;
			}
			else
			{
				SavesManager.Statictics.SNAKE_pois_canonb = SavesManager.Statictics.canonballsShoot;
			}
			Journal.singletone.Recalc_Reputation();
			return;
		case WeatherController.Cheat.TurnOnOffGoat:
			// The same toggle pattern as the cheat above, applied to RAM_hits against kills, with
			// kills raised to at least 1.
			if (SavesManager.Statictics.kills < 1)
			{
				SavesManager.Statictics.kills = 1;
			}
			if (SavesManager.Statictics.RAM_hits >= 100)
			{
				SavesManager.Statictics.RAM_hits = 0;
			}
			else
			{
				SavesManager.Statictics.RAM_hits = SavesManager.Statictics.kills;
			}
			Journal.singletone.Recalc_Reputation();
			return;
		case WeatherController.Cheat.TurnOnOffKills:
			// Toggles kills between 1 and 101, crossing the 100 threshold in each direction.
			if (SavesManager.Statictics.kills >= 100)
			{
				SavesManager.Statictics.kills = 1;
			}
			else
			{
				SavesManager.Statictics.kills = 101;
			}
			return;
		case WeatherController.Cheat.TurnOnOffMiss:
			// Misses are set either to zero or to the full shot count, depending on whether
			// CalculateStatMiss is at or above 100.
			if (SavesManager.Statictics.CalculateStatMiss() >= 100)
			{
				SavesManager.Statictics.canonballsMiss = 0;
				return;
			}
			SavesManager.Statictics.canonballsMiss = SavesManager.Statictics.canonballsShoot;
			return;
		case WeatherController.Cheat.DecreaseFrac:
			SavesManager.Fractions.ChangeFrac2Player(0, -200);
			SavesManager.Fractions.ChangeFrac2Player(2, -200);
			SavesManager.Fractions.ChangeFrac2Player(3, -200);
			SavesManager.Fractions.ChangeFrac2Player(4, -200);
			SavesManager.Fractions.ChangeFrac2Player(5, -200);
			SavesManager.Fractions.ChangeFrac2Player(6, -200);
			SavesManager.Fractions.ChangeFrac2Player(7, -200);
			SavesManager.Fractions.ChangeFrac2Player(8, -200);
			return;
		case WeatherController.Cheat.DisableTownUpgradeParams:
			OurTownScript.Singleton.DisableRequirementsForUpgrade();
			return;
		case WeatherController.Cheat.EnableEndlessLanding:
			// Enables every event with the ID "CheatLandingIsland", not only the first one found.
			foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
			{
				if (newEvent.ID == "CheatLandingIsland")
				{
					newEvent.ENABLE = 1;
				}
			}
			break;
		case WeatherController.Cheat.FastShopPayment:
			PartInShopManager.Singleton.PayOffHours = 5;
			return;
		case WeatherController.Cheat.UnlockAcademyQuests:
			QWEST_window.cheatUnlockAcademyQuests = true;
			return;
		case WeatherController.Cheat.StarterPackTimer15Min:
		{
			// The current local time in seconds is built from DateTime ticks. A starter-pack stamp
			// more than 300 seconds ahead is pulled in to 60 seconds from now; a nearer stamp is
			// left unchanged.
			TimeSpan timeSpan = new TimeSpan(DateTime.Now.Ticks);
			double totalSeconds = timeSpan.TotalSeconds;
			if (SavesManager.Profile.purchases.starterPackTimeStamp > totalSeconds + 300.0)
			{
				SavesManager.Profile.purchases.starterPackTimeStamp = totalSeconds + 60.0;
			}
			return;
        }
		case WeatherController.Cheat.EnableDisableAltMonetization:
			Log.OutDebug("[RunCheat] Alternative Monetization is not available...");
			break;
		case WeatherController.Cheat.ClearRateMe:
		case WeatherController.Cheat.ResetDailyRewards:
		case WeatherController.Cheat.NextDailyRewardIn10Sec:
			break;
		default:
			return;
		}
	}

	// Token: 0x06001267 RID: 4711 RVA: 0x000625D4 File Offset: 0x000607D4
	public void CheatShowFPSValueChanged(bool isOn)
	{
		this.HandleGenericComponent<FPSDisplay>(isOn);
	}

	// Token: 0x06001268 RID: 4712 RVA: 0x000625DD File Offset: 0x000607DD
	public void CheatShowShipCoordsValueChanged(bool isOn)
	{
		this.HandleGenericComponent<ShipCoordinatesDisplay>(isOn);
	}

	// Token: 0x06001269 RID: 4713 RVA: 0x000625E8 File Offset: 0x000607E8
	private void HandleGenericComponent<T>(bool isOn) where T : MonoBehaviour
	{
		// Only the first instance found is considered. Turning on creates an object named after
		// the type that survives scene loads; turning off destroys that instance's whole
		// GameObject. Calls that already match the current state do nothing.
		T t = UnityEngine.Object.FindObjectOfType<T>();
		if (isOn && !t)
		{
			GameObject gameObject = new GameObject(typeof(T).Name);
			gameObject.AddComponent<T>();
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			return;
		}
		if (!isOn && t)
		{
			UnityEngine.Object.Destroy(t.gameObject);
		}
	}

	// Token: 0x0600126A RID: 4714 RVA: 0x0006264F File Offset: 0x0006084F
	public void CheatTimeOnEndEdit(string value)
	{
		// Any earlier pinning coroutine is stopped first, so at most one runs. Text that does not
		// parse leaves the clock free, since the old pin is already gone.
		if (this.cheatTimeCoroutine != null)
		{
			base.StopCoroutine(this.cheatTimeCoroutine);
		}
		Debug.Log("!!!!!!!!!!!!!!!!!!!!!!! currTime: " + SavesManager.Profile.map.time);
		Debug.Log("!!!!!!!!!!!!!!!!!!!!!!! value: " + value);
		float num;
		// float.TryParse reads the text using the current culture's number format.
		if (float.TryParse(value, out num))
		{
			Debug.Log("!!!!!!!!!!!!!!!!!!!!!!! newTime: " + num);
            this.cheatTimeCoroutine = base.StartCoroutine(this.CheatTimeCoroutine(num));
		}
	}

	// Token: 0x0600126B RID: 4715 RVA: 0x00062650 File Offset: 0x00060850
	private IEnumerator CheatTimeCoroutine(float time)
	{
		// Rewrites the map time every frame until stopped, which freezes the clock at the given
		// value.
		while (true)
		{
			SavesManager.Profile.map.time = time;
			yield return null;
		}
	}

	// Token: 0x0600126C RID: 4716 RVA: 0x00062666 File Offset: 0x00060866
	public void ChangeSettingsUnit()
	{
    }

    // Token: 0x0600126D RID: 4717 RVA: 0x00062670 File Offset: 0x00060870
    public void ShowArenaUnits()
	{
    }

    // Token: 0x17000126 RID: 294
    // (get) Token: 0x0600126E RID: 4718 RVA: 0x0006278E File Offset: 0x0006098E
    // (set) Token: 0x0600126F RID: 4719 RVA: 0x000627BC File Offset: 0x000609BC
    public bool ShowCheatsArena
	{
		get
		{
			// Reports false when no panel is assigned, and the setter then does nothing.
			return this.cheatsPanelArena && this.cheatsPanelArena.activeSelf;
		}
		set
		{
			if (this.cheatsPanelArena)
			{
				this.cheatsPanelArena.SetActive(value);
			}
		}
	}

	// Token: 0x040010EE RID: 4334
	public static WeatherController Singleton;

	// Token: 0x040010EF RID: 4335
	[Header("Основное освещение")]
	public Light mainLight;

	// Token: 0x040010F0 RID: 4336
	[Header("Настройки для Skybox")]
	public Transform skyBoxTransform;

	// Token: 0x040010F1 RID: 4337
	[SerializeField]
	private Material[] SkyBoxMaterialTextures;

	// Token: 0x040010F2 RID: 4338
	[SerializeField]
	private Renderer skyBoxRenderer;

	// Token: 0x040010F3 RID: 4339
	public static float WEA_PrecissinOffset = 1f;

	// Token: 0x040010F4 RID: 4340
	public static float WEA_FireTime = 6f;

	// Token: 0x040010F5 RID: 4341
	public static int TargetSkyBox = 0;

    // Token: 0x040010F6 RID: 4342
    private Material currentSkyBoxMaterial;

	// Token: 0x040010F7 RID: 4343
	private static int CurrentSkyBox = -1;

	// Token: 0x040010F8 RID: 4344
	private static float SwitchSkyProc = 0f;

	// Token: 0x040010F9 RID: 4345
	private static Color Was_LightGamma;

	// Token: 0x040010FA RID: 4346
	private static Color Was_FogGamma;

	// Token: 0x040010FB RID: 4347
	private static Color Was_ShadowsGamma;

	// Token: 0x040010FC RID: 4348
	private static float Light_RotZ = 0.5f;

	// Token: 0x040010FD RID: 4349
	private static float Light_RotX = 0.05f;

	// Token: 0x040010FE RID: 4350
	private static float Flashlight;

	// Token: 0x040010FF RID: 4351
	private static float FlashMicroTimer;

	// Token: 0x04001100 RID: 4352
	private static float FlashFadingAndRandomizing;

	// Token: 0x04001101 RID: 4353
	private static Color FlashColorAddon;

	// Token: 0x04001102 RID: 4354
	private static Vector3 LightPos;

	// Token: 0x04001103 RID: 4355
	private static Transform Camerapos;

	// Token: 0x04001104 RID: 4356
	[Header("Звёзды на небесах")]
	public Transform starsTransform;

	// Token: 0x04001105 RID: 4357
	[SerializeField]
	private Material starsMaterial;

	// Token: 0x04001106 RID: 4358
	[SerializeField]
	private Renderer starsRenderer;

	// Token: 0x04001107 RID: 4359
	public static float wasStarsAlpha = -0.1f;

	// Token: 0x04001108 RID: 4360
	public static bool HighWATER = false;

	// Token: 0x04001109 RID: 4361
	public static float WaterChanger = 1f;

	// Token: 0x0400110A RID: 4362
	public static bool TargHightWATER = false;

	// Token: 0x0400110B RID: 4363
	[Header("Дымка, Солнце, Луна, Полумесяц")]
	[SerializeField]
	private SpriteRenderer Haze;

	// Token: 0x0400110C RID: 4364
	[SerializeField]
	private SpriteRenderer Sun;

	// Token: 0x0400110D RID: 4365
	[SerializeField]
	private SpriteRenderer Moon;

	// Token: 0x0400110E RID: 4366
	[SerializeField]
	private SpriteRenderer MoonHalf;

	// Token: 0x0400110F RID: 4367
	[Header("Цвета солнца, дымки, тумана, теней")]
	[SerializeField]
	private Color[] HoursColor_Light;

	// Token: 0x04001110 RID: 4368
	[SerializeField]
	private Color[] HoursColor_HAZE;

	// Token: 0x04001111 RID: 4369
	[SerializeField]
	private Color[] HoursColor_Fog;

	// Token: 0x04001112 RID: 4370
	[SerializeField]
	private Color[] HoursColor_Shadow;

	// Token: 0x04001113 RID: 4371
	private const float RainInitChance = 80f;

    // Token: 0x04001114 RID: 4372
    private const float RainHourPassChance = 50f;

	// Token: 0x04001115 RID: 4373
	private const float RainHourPassNetChance = 60f;

	// Token: 0x04001116 RID: 4374
	private const float WindInitChance = 60f;

    // Token: 0x04001117 RID: 4375
    private const float WindHourPassChance = 60f;

	// Token: 0x04001118 RID: 4376
	private const float WeatherChancesDayCoef = 1f;

    // Token: 0x04001119 RID: 4377
    private static float Flash = 4f;

	// Token: 0x0400111A RID: 4378
	public static bool RAIN = false;

	// Token: 0x0400111B RID: 4379
	public static bool WIND = false;

    /// <summary>
    /// When true, this flag suppresses rain, wind, fog, lightning and alternate skyboxes each time
    /// Awake or SetWeather checks it, overriding every forcing rule.
    /// </summary>
    public static bool isDisabledRainAndWind = false;

    /// <summary>
    /// Rain, wind and fog powers are faded toward their targets on every SetWeather call. RainPower
    /// scales the colour dimming and the star fade.
    /// </summary>
    public static float RainPower = 0f;

	// Token: 0x0400111D RID: 4381
	public static float WindPower = 0f;

	// Token: 0x0400111E RID: 4382
	public static float FogPower = 0.04f;

	// Token: 0x0400111F RID: 4383
	public static float FogPowerTarg = 0.04f;

	// Token: 0x04001120 RID: 4384
	[Header("Cheats")]
	[SerializeField]
	private List<InputField> unitsPoints;

	// Token: 0x04001121 RID: 4385
	[SerializeField]
	private List<InputField> unitsWave;

	// Token: 0x04001122 RID: 4386
	[SerializeField]
	private List<InputField> unitsHP;

	// Token: 0x04001123 RID: 4387
	[SerializeField]
	private List<InputField> unitsBlock;

	// Token: 0x04001124 RID: 4388
	[SerializeField]
	private List<InputField> unitsShots;

	// Token: 0x04001125 RID: 4389
	[SerializeField]
	private GameObject cheatsPanelArena;

	// Token: 0x04001126 RID: 4390
	[SerializeField]
	private InputField chTovarId;

	// Token: 0x04001127 RID: 4391
	[SerializeField]
	private InputField chTovarAmount;

	// Token: 0x04001128 RID: 4392
	private Color originalOceanColor;

	// Token: 0x04001129 RID: 4393
	private Coroutine cheatTimeCoroutine;

	// Token: 0x020002DF RID: 735
	public enum Cheat
	{
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so inserting or reordering a
        /// member changes the number of every member after it.
        /// </summary>
        DamageEveryone,
        IncreaceFrac,
        Repair,
        AddMoney,
        DamageSelf,
        HideUI,
        SlowMo,
        RunTutorial,
        ClearRateMe,
        ShopAllItems,
        GetItem,
        GetAchievement,
        LandTest,
        PushNotification,
        TurnOnOffAspid,
        TurnOnOffGoat,
        TurnOnOffKills,
        TurnOnOffMiss,
        DecreaseFrac,
        DisableTownUpgradeParams,
        FastShopPayment,
        EnableEndlessLanding,
        UnlockAcademyQuests,
		ResetDailyRewards,
		NextDailyRewardIn10Sec,
		StarterPackTimer15Min,
		EnableDisableAltMonetization
	}
}
