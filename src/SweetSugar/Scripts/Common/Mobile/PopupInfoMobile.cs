/*
 * Shows a tooltip after a long press. OnPointerDown schedules ShowPopup for 0.5 seconds later, and
 * OnPointerUp cancels that call or hides a popup that is already shown. ShowPopup builds the text
 * from localisation keys, spawns a view under NEW_UI_aditional and waits one frame so its size is
 * known. It then grows the view from the element's centre to a spot beside the element, kept
 * inside the screen.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

public class PopupInfoMobile : RectTransformMonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public enum PopupPositions
    {
        Top,
        Bottom,
        Left,
        Right
    }

    [SerializeField]
    private PopupPositions position = PopupPositions.Top;

    [SerializeField]
    private string[] textLocalizationKeys;

    private const float AnimationTime = 0.25f;

    /// <summary>
    /// Set on press and cleared on release. ShowPopup checks it again so a short tap never shows a
    /// popup.
    /// </summary>
    private bool isDown = false;

    private PopupInfoViewMobile view;

    /// <summary>
    /// Ключи к локализации текста.
    /// </summary>
    /// <value>Локализация текста</value>
    public string[] TextLocalizationKeys
    {
        get { return textLocalizationKeys; }
        set { textLocalizationKeys = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        enabled = false;
    }

    #region EventSystem Handlers

    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        // The delayed call is tied to this gameObject, so LeanTween.cancel(gameObject) in
        // OnPointerUp drops it if the press ends before 0.5 seconds. It runs in unscaled time, so
        // a paused game still gets popups.
        LeanTween.delayedCall(gameObject, 0.5f, () => { StartCoroutine(ShowPopup()); }).setIgnoreTimeScale(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release with no matching press is ignored.
        if (isDown)
        {
            isDown = false;
            // Undoes the disable done in ShowPopup; the Selectable comes back one frame after
            // release.
            StartCoroutine(SetSelectableEnabled(true));
            HidePopup();
            LeanTween.cancel(gameObject);
        }
    }

    #endregion

    #region Support Methods

    private IEnumerator SetSelectableEnabled(bool enabled)
    {
        UnityEngine.UI.Selectable selectable = GetComponent<UnityEngine.UI.Selectable>();
        if (selectable)
        {
            // Only re-enabling waits a frame; disabling happens at once.
            if (enabled)
            {
                yield return null;
            }
            selectable.enabled = enabled;
        }
    }

    private IEnumerator ShowPopup()
    {
        if (isDown)
        {
            // On iPhone X the NEW_UI_aditional offset is added to the horizontal margin checks;
            // elsewhere the margin is 0.
            float extraCheckX = H_Core.IsIphoneX ? NEW_UI_aditional.singletne.RectTransform.offsetMin.x : 0f;
            StartCoroutine(SetSelectableEnabled(false));

            view = Instantiate(NEW_UI_aditional.singletne.PopupInfoViewMobilePrefab);
            StringBuilder textBuilder = new StringBuilder();
            // Joins the localised texts with newlines but adds no trailing newline; for example,
            // keys a and b give "textA\ntextB".
            for (int keyIndex = 0; keyIndex < textLocalizationKeys.Length; keyIndex++)
            {
                textBuilder.Append(H_Localization.GetTextLang(textLocalizationKeys[keyIndex]));
                if (keyIndex < textLocalizationKeys.Length - 1)
                {
                    textBuilder.Append('\n');
                }

            }
            view.Text = TextFormatting.FormatGameText(textBuilder.ToString());
            // The view starts transparent so its size can be measured without a visible flash.
            view.Visible = false;
            view.transform.SetParent(NEW_UI_aditional.singletne.transform, false);

            float targetXPos = 0;
            float targetYPos = 0;

            // Waits one frame so layout has sized VisibleArea before its rect is read.
            yield return null;

            var viewRect = view.VisibleArea.gameObject.GetWorldRect();
            Vector2 halfPopupSize = viewRect.size / 2;
            view.Visible = true;
            // The view starts at zero scale on the element's centre, and both tweens below start
            // from there.
            view.transform.localScale = Vector3.zero;
            var goRect = gameObject.GetWorldRect(); 
            var camUI = H_UI_Resizer.singletone.CameraUI;
            view.transform.position = goRect.center;          
            switch (position)
            {
                case PopupPositions.Top:
                case PopupPositions.Bottom:
                    // If the popup, centred on the element, would cross the screen's left edge, it
                    // is pushed right so its left edge sits 10 world units inside. For example,
                    // with a screen-left world x of -400 and a half width of 100, targetXPos
                    // becomes -290. The right edge is handled the same way against Screen.width.
                    if(camUI.WorldToScreenPoint(new Vector2(goRect.center.x - halfPopupSize.x - extraCheckX, 0)).x < 0)
                    {
                        targetXPos = camUI.ScreenToWorldPoint(Vector2.zero).x + halfPopupSize.x + 10 + extraCheckX;
                    }
                    else if (camUI.WorldToScreenPoint(new Vector2(goRect.center.x + halfPopupSize.x + extraCheckX, 0)).x > Screen.width)
                    {
                        targetXPos = camUI.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x - halfPopupSize.x - 10 - extraCheckX;
                    }
                    else
                    {
                        targetXPos = goRect.center.x;                        
                    }
                    // Top puts the popup's bottom 10 units above the element, and Bottom puts its
                    // top 10 units below.
                    targetYPos = position == PopupPositions.Top ? goRect.yMax + halfPopupSize.y + 10 : goRect.yMin - halfPopupSize.y - 10;
                    break;
                case PopupPositions.Left:
                case PopupPositions.Right:
                    // Same clamping on the vertical axis, with no iPhone X margin.
                    if (camUI.WorldToScreenPoint(new Vector2(0, goRect.center.y - halfPopupSize.y)).y < 0)
                    {
                        targetYPos = camUI.ScreenToWorldPoint(Vector2.zero).y + halfPopupSize.y + 10;
                    }
                    else if (camUI.WorldToScreenPoint(new Vector2(0, goRect.center.y + halfPopupSize.y)).y >Screen.height)
                    {
                        targetYPos = camUI.ScreenToWorldPoint(new Vector2(0, Screen.height)).y - halfPopupSize.y - 10;
                    }
                    else
                    {
                        targetYPos = goRect.center.y;
                    }
                    // Right puts the popup's left edge 10 units past the element's right edge, and
                    // Left mirrors that.
                    targetXPos = position == PopupPositions.Right ? goRect.xMax + halfPopupSize.x + 10 : goRect.xMin - halfPopupSize.x - 10;
                    break;
            }            

            Vector2 targetPosition = new Vector2(targetXPos, targetYPos);
            // Scale and move run together over AnimationTime in unscaled time.
            LeanTween.scale(view.gameObject, Vector3.one, AnimationTime).setIgnoreTimeScale(true);
            LeanTween.move(view.gameObject, (Vector2)targetPosition, AnimationTime).setIgnoreTimeScale(true);
        }
    }

    private void HidePopup()
    {
        if (view)
        {
            // Cancels the show tweens first so they do not fight the shrink.
            LeanTween.cancel(view.gameObject);
            LeanTween.scale(view.gameObject, Vector3.zero, AnimationTime).setIgnoreTimeScale(true);
            // Shrinks the popup back into the element's centre and destroys the view once the move
            // completes.
            LeanTween.move(view.gameObject, gameObject.GetWorldRect().center, AnimationTime).setIgnoreTimeScale(true).setOnComplete(() => { Destroy(view.gameObject); });
        }
    }

    #endregion Support Methods
}
