/*
 * Caches the Transform on first access and hides the inherited transform property, so subclasses
 * reuse that cached reference.
 */
using UnityEngine;

public class BaseMonoBehaviour : MonoBehaviour {

    private Transform cachedTransform;

    public new Transform transform
    {
        get
        {
            if (!cachedTransform)
            {
                cachedTransform = base.transform;
            }

            return cachedTransform;
        }
    }

}
