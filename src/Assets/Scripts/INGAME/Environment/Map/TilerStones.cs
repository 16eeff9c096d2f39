/*
 * Each frame this wraps a stone by one LoopSize2X step per axis around the camera and snaps it to
 * terrain after a move. It hides the renderer and collider when the squared distance to the
 * nearest location is under 1.35 times that location's large no-foliage radius.
 */
using UnityEngine;

public class TilerStones : MonoBehaviour 
{
	public float LoopSize;
	public float LoopSize2X;
	/// <summary>
	/// Holds the last visibility applied; starting at true means components are touched only on a
	/// change, and a stone that reappears is snapped to terrain again.
	/// </summary>
	bool WasSet=true;
	void Update()
	{
		Vector3 v = transform.position;

		bool needs_recalc = false;

		if (v.x > H_camera.CurCamera.transform.position.x + LoopSize) { v.x -= LoopSize2X; needs_recalc = true; }
        if (v.x < H_camera.CurCamera.transform.position.x - LoopSize) { v.x += LoopSize2X; needs_recalc = true; }
        if (v.z > H_camera.CurCamera.transform.position.z + LoopSize) { v.z -= LoopSize2X; needs_recalc = true; }
        if (v.z < H_camera.CurCamera.transform.position.z - LoopSize) { v.z += LoopSize2X; needs_recalc = true; }

		if (needs_recalc)
		{
			v = Explore.Singletone.SetZcoordTerra(v, Explore.Singletone.ConnectedToTerrian, 0.0025f);
			transform.position = v;
		}

		bool ShouldBeInHere = true;

		if (TerrianIniterDet.Nearest!=null)
		{
			if ((v - TerrianIniterDet.Nearest.transform.position).sqrMagnitude< TerrianIniterDet.Nearest.NoFoliageRadiusLarge*1.35f)
			{
				ShouldBeInHere = false;
			}
		}
		if (WasSet != ShouldBeInHere)
		{
			WasSet = ShouldBeInHere;
			transform.GetComponent<MeshRenderer>().enabled = ShouldBeInHere;
			transform.GetComponent<MeshCollider>().enabled = ShouldBeInHere;
			if (ShouldBeInHere)
			{
				v = Explore.Singletone.SetZcoordTerra(v, Explore.Singletone.ConnectedToTerrian, 0.0025f);
				transform.position = v;
			}
		}		
	}
}
