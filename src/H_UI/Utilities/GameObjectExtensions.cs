/*
 * These extensions report prefab state, world corners or a world rectangle for UI or scene
 * objects, and whether an object is active.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static bool IsPrefabRuntime(this GameObject gameObject)
    {
        // True for any object whose scene has a negative build index, which includes prefab
        // assets.
        return gameObject.scene.buildIndex < 0;
    }

    public static Vector3[] GetWorldCorners(this GameObject gameObject)
    {
        Vector3[] corners = new Vector3[4];

        var rectTransform = gameObject.GetComponent<RectTransform>();
        // UI objects use RectTransform corners, ordered bottom-left, top-left, top-right,
        // bottom-right.
        if (rectTransform)
        {
            rectTransform.GetWorldCorners(corners);
        }
        else
        {
            var bounds = new Bounds();

            var renderer = gameObject.GetComponent<Renderer>();
            // If there is no RectTransform, Renderer bounds win over Collider2D bounds, and the
            // corners lie flat at the bounds' maximum z.
            if (renderer)
            {
                bounds = renderer.bounds;
            }
            else
            {
                var collider = gameObject.GetComponent<Collider2D>();
                if (collider)
                {
                    bounds = collider.bounds;
                }
            }

            // With neither component, all four corners stay at Vector3.zero.
            if (bounds != default(Bounds))
            {
                corners[0] = new Vector3(bounds.min.x, bounds.min.y, bounds.max.z); // left-bottom
                corners[1] = new Vector3(bounds.min.x, bounds.max.y, bounds.max.z); // left-top
                corners[2] = new Vector3(bounds.max.x, bounds.max.y, bounds.max.z); // right-top
                corners[3] = new Vector3(bounds.max.x, bounds.min.y, bounds.max.z); // right-bottom
            }
        }

        return corners;
    }

    public static Rect GetWorldRect(this GameObject gameObject)
    {
        var corners = GetWorldCorners(gameObject);
        // For example, corners (1,2), (1,5), (4,5) and (4,2) give Rect(1,2,3,3).
        return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[1].x, corners[1].y - corners[0].y);
    }

    public static bool GetActive(this GameObject target)
    {
        // False whenever this object or any parent is inactive.
        return target.activeInHierarchy;
    }
}
