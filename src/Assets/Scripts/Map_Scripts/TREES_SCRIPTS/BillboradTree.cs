using System;
using UnityEngine;

// One billboard tree drawn by BillboardForestRenderer.
[Serializable]
public class BillboradTree
{
    public byte ID;

    public int meshID;

    public Vector3 position;

    public Vector2 offset;

    public float loopSize;

    public bool enabled;
}
