/*
 * A point that can follow the camera and spawns a skeleton when the player comes near. Looping
 * points stay within a square of half-size LoopSize, a random 3 to 5, around the camera. A point
 * whose spawn was already used can spawn again when it jumps.
 */
using UnityEngine;

public class SkelSpouner : MonoBehaviour {

	[SerializeField]
	bool LoopPoint;
	[SerializeField]
	bool AlreadySpuned;

	float LoopSize;
	float LoopSize2X;

	void Start () {

		LoopSize = Random.Range(3.0f, 5.0f);
		LoopSize2X = LoopSize*2.0f;
	}
	
	void Update () {

		if(LoopPoint)
		{
			Vector3 vect = transform.position;

			bool chng = false;
			
			// Example: camera x 10, LoopSize 4, point x 15. Since 15 is greater than 14, the point
			// moves to 7, on the far side.
			if(vect.x>H_camera.CurCamera.transform.position.x+LoopSize)
			{
				vect.x-=LoopSize2X;
				chng = true;
			}
			
			if(vect.x<H_camera.CurCamera.transform.position.x-LoopSize)
			{
				vect.x+=LoopSize2X;
				chng = true;
			}			
			
			if(vect.z>H_camera.CurCamera.transform.position.z+LoopSize)
			{
				vect.z-=LoopSize2X;
				chng = true;
			}
			
			if(vect.z<H_camera.CurCamera.transform.position.z-LoopSize)
			{
				vect.z+=LoopSize2X;
				chng = true;
			}
			
			if(chng)
			{
				// The moved point is snapped onto the terrain height.
				vect = Explore.Singletone.SetZcoordTerra(vect, Explore.Singletone.ConnectedToTerrian, 0.0015f, false);
				transform.position = vect;
				
				// About an 80% chance to allow another spawn after a jump.
				if(Random.value>0.2f)
					AlreadySpuned = false;
			}
		}

		if(!AlreadySpuned)
		if((transform.position - Explore.Singletone.Personague.position).sqrMagnitude<1.8f)
		{
			AlreadySpuned = true;

			Explore.SpounSFX = false;
			Explore.SpounFX = false;

			bool Spone = true;

			if(TerrianIniterDet.Nearest!=null)
			if(TerrianIniterDet.Nearest.Town)
			if((TerrianIniterDet.Nearest.transform.position - transform.position).sqrMagnitude<27.0f)
				Spone = false;

			if(transform.position.y<0.05f) Spone = false;

			if(Spone)
			{
			        Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position, Quaternion.Euler(0, Random.Range(0, 360.0f), 0)).GetComponent<Skeleton>().AutoSpouned = true;
					Explore.SpounFX = true;

	                Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
			}

		}

	}
}
