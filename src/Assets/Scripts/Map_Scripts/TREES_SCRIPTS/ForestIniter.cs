/*
 * Spawns one tree prefab per spawnData entry under this object, at zero plus the entry's offset
 * with its height fitted to the terrain, and passes each Tiler's loop size, ID and large flag to
 * the initer.
 */
using UnityEngine;

public class ForestIniter : MonoBehaviour {

    public TreeData[] spawnData;

    public GameObject[] trees;

    // Use this for initialization
    public void Init (TerrianIniterDet initer, Vector3 zero)
    {
        // Replaces the initer's list; index i matches spawnData index i.
        initer.PalmLandList = new Tiler[spawnData.Length];
        for (int i = 0; i < spawnData.Length; i++)
        {
            Vector3 pos = zero + spawnData[i].position;
            pos = Explore.Singletone.SetZcoordTerra(pos, Explore.Singletone.ConnectedToTerrian, 0.0015f);
            GameObject go = Instantiate(trees[spawnData[i].prefabID], pos, spawnData[i].rotation, transform);
            Tiler t = go.GetComponent<Tiler>();

                if (!t)
            {
                Debug.LogError("fuck");
            }
            t.LoopSize = spawnData[i].loopSize;
            t.LoopSize2X = spawnData[i].loopSize * 2;
            t.MyID = spawnData[i].ID;
            t.IsLargeFoliage = spawnData[i].isLarge;
            initer.PalmLandList[i] = t;
        }
    }
}
