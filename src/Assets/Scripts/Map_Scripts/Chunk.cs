using UnityEngine;

/// <summary>
/// Runs in edit mode as well as play mode.
/// </summary>
[ExecuteInEditMode]
public class Chunk : MonoBehaviour
{
    /// <summary>
    /// Set through the inspector.
    /// </summary>
    [SerializeField]
    private Vector2 position;


    // Use this for initialization
    void Start()
    {
    }
}
