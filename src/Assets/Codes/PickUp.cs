/*
 * Keeps a static registry of live pickup GameObjects: each instance adds itself in Awake and
 * removes itself in OnDestroy, so the list holds only pickups not yet destroyed. Each pickup
 * carries a Type and Count, and offers helpers to destroy its inspector-assigned particle effects
 * and to show or hide its mesh renderers.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class PickUp : MonoBehaviour
{
    private static List<GameObject> lst_go = new List<GameObject>();

    public static List<GameObject> list => lst_go;

    public int Type = -1;
    public int Count = 20;
    [SerializeField] private ParticleSystem[] particleSystems;
    [SerializeField] private MeshRenderer[] meshes;
    public bool spawnedFromLocation;

    /// <summary>
    /// Recreates the shared list if it is null before registering, so Add never runs on a missing
    /// list.
    /// </summary>
    private void Awake()
    {
        if (lst_go == null)
        {
            lst_go = new List<GameObject>();
        }
        lst_go.Add(gameObject);
    }

    private void OnDestroy()
    {
        if (lst_go != null)
        {
            lst_go.Remove(gameObject);
        }
    }

    public void DestroyParticleSystems()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            Destroy(particleSystems[i].gameObject);
            particleSystems[i] = null;
        }
    }
    
    public void DestroyParticleSystem(int i)
    {
        if (i < particleSystems.Length)
        {
            Destroy(particleSystems[i].gameObject);
            particleSystems[i] = null;
        }
    }

    public void SetMeshesVisible(bool enabled)
    {
        for (int i = 0; i < meshes.Length; i++)
        {
            meshes[i].enabled = enabled;
        }
    }

    /// <summary>
    /// Reads only the first renderer. SetMeshesVisible gives every renderer the same value, so one
    /// renderer stands for the whole set.
    /// </summary>
    public bool MeshesEnabled()
    {
        return meshes[0].enabled;
    }
}
