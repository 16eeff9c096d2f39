/*
 * Keeps the mobile tutorial highlight on a target transform and shrinks it each frame toward a
 * minimum size; Set turns it on or off, picks the target and can restart the shrink from 750.
 */
using UnityEngine;


public class HighlightInterface : MonoBehaviour
{
    [SerializeField]
    private GameObject pcTutorialButtonHighlight;
    [SerializeField]
    private GameObject mobileTutorialButtonHighlight;

    private float scale_param = 1f;

    private Transform new_position;

    private void OnEnable()
    {
    }

    private void LateUpdate()
    {
        // Follows the target every frame while the highlight is active.
        if (ButtonHighlight.activeSelf && new_position != null)
        {
            ButtonHighlight.transform.position = new_position.position;
        }


        RectTransform rect = ButtonHighlight.GetComponent<RectTransform>();
        // Shrinks by 25 each frame and clamps both sides to 100 × scale_param: from 750 at scale 1
        // it reaches 100 after 26 frames and stays there.
        rect.sizeDelta -= new Vector2(25, 25);

        if (rect.sizeDelta.x < 100.0f * scale_param)
            rect.sizeDelta = new Vector2(100.0f * scale_param, 100.0f * scale_param);
    }

    public void Set(bool active, Transform position = null, bool need_resize_effect = false, float scale_param_ = 1.0f)
    {
        // The scale is stored even when deactivating; target and size stay unchanged when active
        // is false.
        gameObject.SetActive(active);
        ButtonHighlight.SetActive(active);
        scale_param = scale_param_;

        if (!active)
            return;

        new_position = position;

        if (new_position != null)
        {
            ButtonHighlight.transform.position = new_position.position;
        }

        if (need_resize_effect)
        {
            ButtonHighlight.GetComponent<RectTransform>().sizeDelta = new Vector2(750,750);
        }
    }

    /// <summary>
    /// Always the mobile object; pcTutorialButtonHighlight is not reached through it.
    /// </summary>
    public GameObject ButtonHighlight { get { return mobileTutorialButtonHighlight; } }
}
