/*
 * Animates wind streaks. OnEnable clones the hidden template spawnCount times under windsParent,
 * then loops: each clone is reset to z 0 and tweened forward by moveDistance while fading in, with
 * staggered starts. OnDisable stops the loop and destroys the clones. Offset shifts the whole
 * group along z.
 */
using UnityEngine;

public class WindDirection : MonoBehaviour
{
    [SerializeField]
    private int spawnCount = 4;
    [SerializeField]
    private float spawnDelay = 0.5f;
    [SerializeField]
    private float moveDistance = 1.0f;
    [SerializeField]
    private float moveTime = 2.0f;
    [SerializeField]
    private SpriteRenderer windRenderer;

    [SerializeField]
    private Transform windsParent;

    [SerializeField]
    private AnimationCurve alphaCurve;

    /// <summary>
    /// Disabling only the component does not stop its coroutines, so the loop checks this flag and
    /// ends after its current wait.
    /// </summary>
    private bool animCoroutine;

    public float MoveDistance
    {
        get { return moveDistance; }
    }

    public float Offset
    {
        get {  return windsParent.localPosition.z; }
        set { windsParent.SetLocalPositionZ(value); }
    }

    void OnEnable()
    {
        // The template stays hidden; only its clones are shown.
        windRenderer.gameObject.SetActive(false);
        animCoroutine = true;
        StartCoroutine(AnimCoroutine());
    }

    void OnDisable()
    {
        animCoroutine = false;

        for(int i = 0; i < windsParent.childCount; ++i)
        {
            GameObject child = windsParent.GetChild(i).gameObject;
            LeanTween.cancel(child);
            Destroy(child);            
        }
    }

    System.Collections.IEnumerator AnimCoroutine()
    {
        // windsParent must start empty, because the loop below takes the first spawnCount children
        // by index.
        for(int i = 0; i < spawnCount; ++i)
        {
            SpriteRenderer wind = Instantiate(windRenderer);
            wind.transform.SetParent(windsParent, false);
            // Clones alternate sides: even indexes sit at x 0.1 and odd ones at -0.1.
            float xOffset = i % 2 == 0 ? 0.1f : -0.1f;
            wind.transform.SetLocalPositionX(xOffset);
            // Starts fully transparent, so the alpha tween fades it in.
            wind.color = new Color(wind.color.r, wind.color.g, wind.color.b,0.0f);
            wind.gameObject.SetActive(true);
        }

        while(animCoroutine)
        {
            for(int i = 0; i < spawnCount; ++i)
            {
                // Staggers the starts; with the defaults, the delays are 0, 0.5, 1.0 and 1.5.
                float timeDelay = i * spawnDelay;
                Transform child = windsParent.GetChild(i);


                child.SetLocalPositionZ(0);
                LeanTween.moveLocalZ(child.gameObject, moveDistance, moveTime).setDelay(timeDelay);
                // alphaCurve is used as the ease, so its shape sets how the alpha moves toward 1.
                LeanTween.alpha(child.gameObject, 1.0f, moveTime).setEase(alphaCurve).setDelay(timeDelay);
            }

            
            // With the defaults, 4*0.5+2 gives a 4-second cycle. The last clone finishes at 3.5,
            // so every tween ends before the next reset.
            yield return new WaitForSeconds(spawnCount * spawnDelay + moveTime);
        }
    }
}
