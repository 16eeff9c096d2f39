/*
 * Holds inspector references to two sprites, a button and an image. Start is empty, so nothing is
 * applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsButton : MonoBehaviour
{
    [SerializeField]
    private Sprite achievesEnabledSprite;
    [SerializeField]
    private Sprite achievesDisabledSprite;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Image image;

    private void Start()
    {
    }
}
