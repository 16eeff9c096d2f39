/*
 * On Start, gives the material to every active Renderer on this object and its children.
 */
using UnityEngine;

public class MaterialSetter : MonoBehaviour
{
    [SerializeField] private Material m;

    void Start()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (var r in renderers)
        {
            r.material = m;
        }
    }
}
