/*
 * Drives a horizontal compass strip with cardinal markers, markers for other ships, and up to four
 * nearest active quest markers. CheckNearestPoints chooses the quest points and copies their
 * sprites into TownsPoints. FixedUpdate turns each bearing, taken relative to the camera's
 * rotation, into an x offset with ang_to_coord. currentEnemies and currentAllies record how many
 * ship markers were active on the previous step, so only the difference is toggled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Compass : SingletonMonoBehaviour<Compass>
{
	/// <summary>
	/// Sorts ascending by distance for List.Sort. The distance is squared and measured on the x/z
	/// plane.
	/// </summary>
	private class CompassPoint : IComparable<CompassPoint>
	{
		public float distance;

		public GameObject point;

		public CompassPoint(float d, GameObject p)
		{
			distance = d;
			point = p;
		}

		public int CompareTo(CompassPoint other)
		{
			if (distance < other.distance)
			{
				return -1;
			}
			if (distance > other.distance)
			{
				return 1;
			}
			return 0;
		}
	}

	[SerializeField]
	private GameObject[] TownsPoints;

	[SerializeField]
	private GameObject[] Enemy;

	[SerializeField]
	private GameObject[] Allay;

	[SerializeField]
	private GameObject N;

	[SerializeField]
	private GameObject S;

	[SerializeField]
	private GameObject W;

	[SerializeField]
	private GameObject E;

	private int currentEnemies;

	private int currentAllies;

	private List<CompassPoint> NearestmapPoints = new List<CompassPoint>();

	/// <summary>
	/// The default of 10 is replaced by the array length in OnEnable.
	/// </summary>
	private int maxEnemies = 10;

	private int maxAllies = 10;

	private void OnEnable()
	{
		CheckNearestPoints();
		maxEnemies = Enemy.Length;
		maxAllies = Allay.Length;
	}

	/// <summary>
	/// Subtracts 360 up to three times until the angle is below 180, then scales by -1.7. For
	/// example, 270 becomes -90 and then 153; 30 gives -51. Values below -180 are not folded.
	/// </summary>
	private float ang_to_coord(float ang)
	{
		float num = ang;
		if (num >= 180f)
		{
			num -= 360f;
		}
		if (num >= 180f)
		{
			num -= 360f;
		}
		if (num >= 180f)
		{
			num -= 360f;
		}
		return (0f - num) * 1.7f;
	}

	/// <summary>
	/// Keeps at most four points. Once four are held, the list is sorted and the farthest is
	/// replaced whenever a new point is closer. TownsPoints needs at least as many entries as the
	/// points chosen, and each chosen visual must carry a SpriteRenderer.
	/// </summary>
	public void CheckNearestPoints()
	{
		NearestmapPoints.Clear();
		foreach (NewEvent newEvents in Events.Singletone.NewEventsList)
		{
			if (newEvents.ENABLE.Get() != 1)
			{
				continue;
			}
			for (int i = 0; i < newEvents.SCR.Count; i++)
			{
				if (!(newEvents.SCR[i].visualComponent == null) && newEvents.SCR[i].visualComponent.activeSelf)
				{
					Vector3 position = newEvents.SCR[i].visualComponent.transform.position;
					// Squared distance from the global-map ship marker; skipping the square root
					// does not change which point is nearer.
					float sqrMagnitude = (new Vector2(NewGlobalMap.singletone.ShipPoint.transform.position.x, NewGlobalMap.singletone.ShipPoint.transform.position.z) - new Vector2(position.x, position.z)).sqrMagnitude;
					if (NearestmapPoints.Count < 4)
					{
						NearestmapPoints.Add(new CompassPoint(sqrMagnitude, newEvents.SCR[i].visualComponent));
						continue;
					}
					NearestmapPoints.Sort();
					if (sqrMagnitude < NearestmapPoints[NearestmapPoints.Count - 1].distance)
					{
						NearestmapPoints.RemoveAt(NearestmapPoints.Count - 1);
						NearestmapPoints.Add(new CompassPoint(sqrMagnitude, newEvents.SCR[i].visualComponent));
					}
				}
			}
		}
		for (int j = 0; j < TownsPoints.Length; j++)
		{
			TownsPoints[j].SetActive(value: false);
		}
		int num = 0;
		foreach (CompassPoint nearestmapPoint in NearestmapPoints)
		{
			GameObject point = nearestmapPoint.point;
			TownsPoints[num].SetActive(value: true);
			TownsPoints[num].GetComponent<Image>().sprite = point.GetComponent<SpriteRenderer>().sprite;
			num++;
		}
	}

	private void FixedUpdate()
	{
		if ((UnityEngine.Object)H_camera.CurCamera == (UnityEngine.Object)null)
		{
			Log.OutError(" Compass::FixedUpdate(): H_camera.CurCamera is null...");
			return;
		}
		int num = 0;
		// The cardinal markers are offset by 0, 180, 90 and -90 degrees from the camera rotation.
		N.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z), 0.9f, 0f);
		S.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z + 180f), 0.9f, 0f);
		W.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z + 90f), 0.9f, 0f);
		E.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z - 90f), 0.9f, 0f);
		float x = H_camera.CurCamera.transform.position.x;
		float z = H_camera.CurCamera.transform.position.z;
		int num2 = 0;
		int num3 = 0;
		if (Ship.ShipsArray == null)
		{
			Log.OutError("[Compass::FixedUpdate()] Ship.ShipsArray is null...");
			return;
		}
		if (Enemy == null)
		{
			Log.OutError("[Compass::FixedUpdate()] Enemy is null...");
			return;
		}
		if (Allay == null)
		{
			Log.OutError("[Compass::FixedUpdate()] Allay is null...");
			return;
		}
		int num4 = Ship.ShipsArray.Length;
		for (int i = 0; i < num4; i++)
		{
			Ship ship = Ship.ShipsArray[i];
			if (!((UnityEngine.Object)ship == (UnityEngine.Object)null))
			{
				GameObject gameObject = ship.gameObject;
				if (!((UnityEngine.Object)gameObject == (UnityEngine.Object)null) && gameObject.activeSelf && !((UnityEngine.Object)gameObject == (UnityEngine.Object)T_Core.MyShip.gameObject) && !ship.DEFEATED)
				{
					// Converts the angle from camera to ship from radians to degrees, negates it,
					// adds the camera rotation plus 180, and wraps it into [0, 360). For example,
					// -30 becomes 330.
					float num5 = (0f - H_math.GetAngle2D(x, z, ship.transform.position.x, ship.transform.position.z)) * 57.29578f + H_camera.CurCamera.Targ_Rot_Z + 180f;
					num5 %= 360f;
					if (num5 < 0f)
					{
						num5 += 360f;
					}
					// A ship counts as an enemy when the FracIndex values differ by more than 50,
					// and as an ally otherwise. Ships beyond the marker capacity are not drawn.
					if (Mathf.Abs(ship.FracIndex - T_Core.MyShip.FracIndex) > 50)
					{
						if (num2 < maxEnemies)
						{
							Enemy[num2].transform.localPosition = new Vector3(ang_to_coord(num5), 0.9f, 0f);
							num2++;
						}
					}
					else if (num3 < maxAllies)
					{
						Allay[num3].transform.localPosition = new Vector3(ang_to_coord(num5), 0.9f, 0f);
						num3++;
					}
				}
			}
		}
		// Toggles only the changed range. For example, going from 5 enemies to 3 deactivates
		// indices 4 and 3; going from 5 to 7 activates 5 and 6.
		if (num2 > currentEnemies)
		{
			for (num = currentEnemies; num < num2 && num < maxEnemies; num++)
			{
				Enemy[num].SetActive(value: true);
			}
		}
		if (num2 < currentEnemies)
		{
			for (num = currentEnemies - 1; num >= num2 && num < maxEnemies; num--)
			{
				Enemy[num].SetActive(value: false);
			}
		}
		currentEnemies = num2;
		if (num3 > currentAllies)
		{
			for (num = currentAllies; num < num3 && num < maxAllies; num++)
			{
				Allay[num].SetActive(value: true);
			}
		}
		if (num3 < currentAllies)
		{
			for (num = currentAllies - 1; num >= num3 && num < maxAllies; num--)
			{
				Allay[num].SetActive(value: false);
			}
		}
		currentAllies = num3;
		if (NearestmapPoints == null)
		{
			Log.OutError("[Compass::FixedUpdate()] NearestmapPoints is null...");
			return;
		}
		int count = NearestmapPoints.Count;
		for (num = 0; num < count; num++)
		{
			GameObject point = NearestmapPoints[num].point;
			if ((UnityEngine.Object)point != (UnityEngine.Object)null)
			{
				// Quest markers use the point position scaled by SCALE_COORD and a camera position
				// shifted by OFFSET, whereas ships use raw positions. Quest markers are drawn at
				// height 0.3 instead of 0.9.
				Vector3 vector = point.transform.position * NewGlobalMap.SCALE_COORD;
				float num5 = (0f - H_math.GetAngle2D(x + NewGlobalMap.OFFSET.x, z + NewGlobalMap.OFFSET.z, vector.x, vector.z)) * 57.29578f + H_camera.CurCamera.Targ_Rot_Z + 180f;
				num5 %= 360f;
				if (num5 < 0f)
				{
					num5 += 360f;
				}
				if (TownsPoints == null)
				{
					Log.OutError("[Compass::FixedUpdate()] TownsPoints is null...");
					return;
				}
				if ((UnityEngine.Object)TownsPoints[num] == (UnityEngine.Object)null)
				{
					Log.OutError("[Compass::FixedUpdate()] TownsPoints[" + num + "] is null...");
				}
				else
				{
					TownsPoints[num].transform.localPosition = new Vector3(ang_to_coord(num5), 0.3f, 0f);
				}
			}
		}
	}
}
