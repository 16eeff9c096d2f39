using UnityEngine;

/// <summary>
/// Runs in edit mode as well as play mode.
/// </summary>
[ExecuteInEditMode]
public class ChunksManager : SingletonMonoBehaviour<ChunksManager>
{
    /// <summary>
    /// A float, unlike ChunksController.chunkSize, which is an int.
    /// </summary>
    public float chunkSize;

    // Use this for initialization
    void Start()
    {
    }
}
