/*
 * Fades a tinted map sprite toward transparency as a reference point approaches, and deactivates
 * the object once its alpha reaches zero; both paths only ever lower alpha. Unless ManualSetAlpha
 * is set before the object is enabled, a coroutine tracks the ship point of
 * NewGlobalMap.singletone every frame; otherwise the owner calls ManualUpdate with its own point.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class MapHider : MonoBehaviour {
    public SpriteRenderer SpriteRenderer { get; private set; }
    public bool ManualSetAlpha { get; set; }

    void Awake()
    {
        SpriteRenderer = GetComponent<SpriteRenderer>();
        SpriteRenderer.color = new Color(0.882f, 0.862f, 0.862f, 1);
    }

    protected void OnEnable()
    {
        if (ManualSetAlpha)
            return;

        StartCoroutine(AutoSetAlpha());
    }

    public void ManualUpdate(Vector3 coordCheck)
    {
        // Target alpha works out to clamp01(2.5·d − 0.5): 0 at distance 0.2 or less, 1 at 0.6 or
        // more.
        var nalpha = 1.5f - H_math.FindDistance3D(coordCheck, transform.position) * 2.5f;
		nalpha = Mathf.Clamp01 (1f - nalpha);

        var alpha = SpriteRenderer.color.a;

        if (alpha > nalpha)
        {
            // Drops 0.3 per call but never below the target.
            alpha -= 0.3f;
            if (alpha <= 0)
            {
                alpha = 0;
                gameObject.SetActive(false);
            }
            if (alpha <= nalpha)
                alpha = nalpha;

            SpriteRenderer.color = new Color(0.882f, 0.862f, 0.862f, alpha);
        }
    }

    IEnumerator AutoSetAlpha()
    {
        while (gameObject.activeSelf)
        {
            SetAlphaByShip(transform.position);
            yield return null;
        }
    }

    public void SetAlphaByShip(Vector3 originPosition)
    {
        if (NewGlobalMap.singletone == null)
            return;

        // Target works out to clamp01(0.36 + 0.8·d), e.g. 0.36 at distance 0 and 1 at distance
        // 0.8.
        var newAlpha = 0.8f - H_math.FindDistance3D(NewGlobalMap.singletone.ShipPoint.position, originPosition);
        newAlpha = Mathf.Clamp01(1f - newAlpha * 0.8f);
        if (SpriteRenderer.color.a > newAlpha)
            SpriteRenderer.color = new Color(0.882f, 0.862f, 0.862f, newAlpha);
        if (newAlpha == 0f)
            gameObject.SetActive(false);
    }
}
