/*
 * Requires an Image, then removes itself in Awake without applying the colour.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Mobile_color : BaseMonoBehaviour
{
    [SerializeField] private Color color;

    protected void Awake()
    {
        Destroy(this);
    }
}
