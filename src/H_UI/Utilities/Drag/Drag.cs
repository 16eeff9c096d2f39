/*
 * Pressing starts a coroutine that waits dragDelay. If the pointer is still down, the drag begins:
 * layout state is saved, an optional copy holds the original slot, and the element is reparented,
 * tinted and recentred. It then follows the mouse with raycast blocking off. OnPointerUp, or
 * OnEndDrag if still dragging, undoes each of these changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class Drag : RectTransformMonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IEndDragHandler
{
    [SerializeField] private Color dragColor = Color.white;
    [SerializeField] private UnityEvent onDragStartEvent;
    [SerializeField] private UnityEvent onDragEndEvent;
    [SerializeField] private bool makeCopy;
    [SerializeField] private Transform setParent;
    [SerializeField] private Vector3 positionOffset = new Vector3(0, 20);
    [SerializeField] private Image dragColorImage;
    [SerializeField] private GameObject extraData;
    [SerializeField] private float dragDelay = 0.2f;
    [SerializeField] private Image[] highlightTargets;

    public Image[] HighlightTargets => highlightTargets;
    public GameObject ExtraData => extraData;
    public Transform SetParent
    {
        get => setParent;
        set => setParent = value;
    }

    /// <summary>
    /// Clone left in the original slot while makeCopy is set. It is destroyed on release.
    /// </summary>
    private Drag copy;

    private Vector3 startPosition;
    private int startSiblingIndex;
    private Transform startParent;
    private Color startColor;
    /// <summary>
    /// Original colours of highlightTargets, rebuilt on each drag and restored on release.
    /// </summary>
    private Dictionary<Image, Color> highlightTargetsStartColors;
    private bool isDragging;
    private bool isDown;
    private Vector2 startPivot;
    private Vector2 startAnchorMin;
    private Vector2 startAnchorMax;
    private Vector2 startSizeDelta;
    private Image imageToColor;
    private Coroutine pointerDownCoroutine;

    public void OnPointerDown(PointerEventData eventData)
    {
        // A new press restarts the delay instead of running two timers.
        if (pointerDownCoroutine != null)
        {
            StopCoroutine(pointerDownCoroutine);
        }
        pointerDownCoroutine = StartCoroutine(OnPointerDownCoroutine());
    }

    private IEnumerator OnPointerDownCoroutine()
    {
        isDown = true;
        // WaitForSeconds uses scaled time, so a time scale of zero holds the drag back.
        yield return new WaitForSeconds(dragDelay);
        // A release during the delay clears isDown, so a short click never starts a drag.
        if (isDown)
        {
            onDragStartEvent.Invoke();

            isDragging = true;

            startPosition = transform.position;
            startSiblingIndex = transform.GetSiblingIndex();
            startParent = transform.parent;
            startPivot = RectTransform.pivot;
            startAnchorMin = RectTransform.anchorMin;
            startAnchorMax = RectTransform.anchorMax;
            startSizeDelta = RectTransform.sizeDelta;

            if (makeCopy)
            {
                // Instantiate(this) clones the whole GameObject, this component included. It is
                // placed at the same parent, position and sibling index so the layout keeps its
                // gap filled.
                copy = Instantiate(this);
                copy.transform.SetParent(transform.parent, false);
                copy.transform.position = transform.position;
                copy.transform.SetSiblingIndex(startSiblingIndex);
            }

            if (setParent)
            {
                // worldPositionStays keeps the element where it was on screen while it changes
                // parent.
                transform.SetParent(setParent, true);
            }

            // White means no tint. The tint goes to dragColorImage, or else to this object's
            // Image, and to nothing if neither exists.
            if (dragColor != Color.white)
            {
                imageToColor = dragColorImage;
                if (!imageToColor)
                {
                    imageToColor = GetComponent<Image>();
                }

                if (imageToColor)
                {
                    startColor = imageToColor.color;
                    imageToColor.color = dragColor;
                }
            }

            if (highlightTargets.Length > 0)
            {
                // Entries must be distinct, because Add throws on a duplicate image.
                highlightTargetsStartColors = new Dictionary<Image, Color>();
                for (int i = 0; i < highlightTargets.Length; i++)
                {
                    highlightTargetsStartColors.Add(highlightTargets[i], highlightTargets[i].color);
                    highlightTargets[i].color = dragColor;
                }
            }

            // This freezes the current rect size into sizeDelta before the anchors collapse. For
            // example, a 300x50 element stretched with sizeDelta (0,0) would shrink to zero when
            // its anchors meet at one point.
            RectTransform.sizeDelta = new Vector2(RectTransform.rect.width, RectTransform.rect.height);
            RectTransform.pivot = RectTransform.anchorMin = RectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            // The centred pivot keeps positionOffset relative to the element's middle.
            SetPosition();

            // Pointer events pass through the dragged element to whatever lies beneath it.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }

    private void OnEnable()
    {
    }

    private void SetPosition()
    {
        // The mouse position is converted through the UI camera, and positionOffset is added in
        // world units. The z from the drag start is kept.
        var worldPoint = (Vector3)H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition) + positionOffset;
        transform.position = new Vector3(worldPoint.x, worldPoint.y, startPosition.z);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDragging)
        {
            SetPosition();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // This also stops a drag that is still waiting in the delay coroutine.
        isDown = false;
        if (isDragging)
        {
            onDragEndEvent.Invoke();

            isDragging = false;

            if (setParent)
            {
                // SetParent keeps the world position and puts the element last among its siblings.
                // Without makeCopy, it stays where it was dropped.
                transform.SetParent(startParent);
            }

            if (imageToColor)
            {
                imageToColor.color = startColor;
            }

            if (makeCopy)
            {
                Destroy(copy.gameObject);
                transform.position = startPosition;
                transform.SetSiblingIndex(startSiblingIndex);
            }

            if (highlightTargets.Length > 0)
            {
                for (int i = 0; i < highlightTargets.Length; i++)
                {
                    highlightTargets[i].color = highlightTargetsStartColors[highlightTargets[i]];
                }
                highlightTargetsStartColors.Clear();
            }

            RectTransform.pivot = startPivot;
            RectTransform.anchorMin = startAnchorMin;
            RectTransform.anchorMax = startAnchorMax;
            RectTransform.sizeDelta = startSizeDelta;

            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isDragging)
        {
            // The isDragging guard keeps the restore from running twice after OnPointerUp has
            // already handled it.
            OnPointerUp(eventData);
        }
    }
}
