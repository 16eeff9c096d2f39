using System;
using UnityEngine;

// Where ForestIniter spawns one tree prefab and how its Tiler loops.
[Serializable]
public class TreeData
{
    public int ID;

    public int prefabID;

    public Vector3 position;

    public Quaternion rotation;

    public float loopSize;

    public bool isLarge;
}
