/*
 * Keeps a foliage tile inside a square window around the camera and decides whether it shows.
 * TerrianIniterDet calls CallUpdate on a timer. The call updates any attached MyLOD and steps the
 * tile by LoopSize2X until it lies within LoopSize of the camera on x and z. After a move it snaps
 * the tile to terrain, then activates it by height, MyID and the nearest location's no-foliage
 * radius.
 */
using UnityEngine;

public class Tiler : MonoBehaviour 
{
	public bool IsLargeFoliage;
	public int MyID;
	public float LoopSize;
	public float LoopSize2X;

	public bool OfsXpos;
	public bool OfsXneg;
	public bool OfsYpos;
	public bool OfsYneg;

	MyLOD lod;

	float modifierX;
	float modifierZ;

	void Awake()
	{
		lod = GetComponent<MyLOD>();

		// The offset makes the tile test as if it were one full loop away; with LoopSize2X 20 and
		// OfsXpos, a tile at x 5 is tested at x 25.
		if (OfsXpos)
		{
			modifierX = LoopSize2X;
		}
		else if (OfsXneg)
		{
			modifierX = -LoopSize2X;
		}

		if (OfsYpos)
		{
			modifierZ = LoopSize2X;
		}
		else if (OfsYneg)
		{
			modifierZ = -LoopSize2X;
		}
	}

	public void CallUpdate()
	{
		if (lod != null)
		{
			lod.CallUpdate();
		}

		Vector3 v = transform.position;

		bool needs_recalc = false;

		bool needs_recalc_big = false;


		while (true)
		{
			needs_recalc = false;
            if (v.x + modifierX > H_camera.CurCamera.transform.position.x + LoopSize) { v.x -= LoopSize2X; needs_recalc = true; }
            if (v.z + modifierZ > H_camera.CurCamera.transform.position.z + LoopSize) { v.z -= LoopSize2X; needs_recalc = true; }

			if (needs_recalc == false)
			{
				break;
			}
			needs_recalc_big = true;
		}

		while (true)
		{
			needs_recalc = false;
            if (v.x + modifierX <= H_camera.CurCamera.transform.position.x - LoopSize) { v.x += LoopSize2X; needs_recalc = true; }
            if (v.z + modifierZ <= H_camera.CurCamera.transform.position.z - LoopSize) { v.z += LoopSize2X; needs_recalc = true; }

			if (needs_recalc == false)
			{
				break;
			}
			needs_recalc_big = true;
		}


		if (needs_recalc_big)
		{
            v = Explore.Singletone.SetZcoordTerra(v, Explore.Singletone.ConnectedToTerrian, 0.0015f);
            transform.position = v;
		}


		bool ShouldBeInHere = false;

		// IDs up to 1 show at height 0.012 or more, ID 2 needs 0.7, and higher IDs never show.
		if (v.y >= 0.012f && (MyID <= 1)) ShouldBeInHere = true; //flows
		if (v.y >= 0.7f && (MyID <= 2)) ShouldBeInHere = true; //small bushes

		if (TerrianIniterDet.Nearest != null)
		{
			if (IsLargeFoliage == false)
			{
				if ((v - TerrianIniterDet.Nearest.transform.position).sqrMagnitude < TerrianIniterDet.Nearest.NoFoliageRadiusSmall)
				{
					ShouldBeInHere = false;
				}
			}

			if (IsLargeFoliage == true)
			{
				if ((v - TerrianIniterDet.Nearest.transform.position).sqrMagnitude < TerrianIniterDet.Nearest.NoFoliageRadiusLarge)
				{
					ShouldBeInHere = false;
				}
			}
		}
		
		// Inactive tiles still wrap, since CallUpdate comes from TerrianIniterDet rather than from
		// an Update on this object.
		gameObject.SetActive(ShouldBeInHere);
	}


}
