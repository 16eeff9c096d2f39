/*
 * A toggle list item that shows an item's state badge and count and can be dragged out of a
 * scrolling list. A press starts a coroutine that waits until the pointer has been held 0.2 s or
 * has moved up past a threshold. It then turns the toggle on and, if CanDragging, lifts the item
 * to ParentOnDrag while an invisible clone holds its place; EndDragging puts the item back. Drag
 * events are also forwarded to AssignScrollRect so the list can still scroll. The static events
 * report toggle changes and drag start and end to listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Events;
using System.Collections;

[RequireComponent(typeof(Toggle))]
[RequireComponent(typeof(CanvasGroup))]
public class CustomizeItemMobile : RectTransformMonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Image stateImage;
    [SerializeField]
    private Image stateSubImage;

    [SerializeField]
    private Image lockImage;

    [SerializeField]
    private Sprite greenStateSprite;

    [SerializeField]
    private Sprite redStateSprite;

    [SerializeField]
    private Sprite equippedSprite;

    [SerializeField]
    private Sprite canSellSprite;

    [SerializeField]
    private Sprite canBuySprite;

    [SerializeField]
    private Sprite canRewardedSprite;

    [SerializeField]
    private Text count;

    [SerializeField]
    private Transform selectionPlace;

    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private CanvasGroup canvasGroup;

    /// <summary>
    /// Initialised with an empty delegate so they can be raised with no subscribers.
    /// </summary>
    public static event Action<CustomizeItemMobile, bool> OnToggleValueChanged = delegate { };

    public static event Action<CustomizeItemMobile, bool> OnDragStateChanged = delegate { };

    public enum States
    {
        CanEquip,
        Equipped,
        CanBuy,
        CanSellOrEquip,
        Locked,
        LockedCanSell,
        CanRewarded
    }

    private States state;

    private bool isPointerHold;

    private bool isDragging;

    private Transform startParent;

    private Vector3 startPosition;

    private int startSiblingIndex;

    /// <summary>
    /// Invisible, non-interactive clone left at the item's sibling index during a drag, so the list
    /// keeps a placeholder where the item was.
    /// </summary>
    private CustomizeItemMobile copyOnDrag;
    /// <summary>
    /// World y that the pointer must pass to end the hold wait early.
    /// </summary>
    private float maxYToDrag;
    private Coroutine dragCoroutine;

    public Image LockImage
    {
        get
        {
            return lockImage;
        }
    }

    public States State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            // Every badge is hidden and the state image re-anchored to the top-right corner first,
            // so each state starts from the same layout; CanEquip adds nothing to it.
            stateImage.gameObject.SetActive(false);
            stateSubImage.gameObject.SetActive(false);
            lockImage.gameObject.SetActive(false);

            RectTransform rtState = stateImage.rectTransform;
            rtState.anchorMin = rtState.anchorMax = rtState.pivot = Vector2.one;
            rtState.anchoredPosition = Vector2.zero;

            switch (State)
            {
                case States.Equipped:
                    stateImage.sprite = greenStateSprite;
                    stateImage.gameObject.SetActive(true);
                    stateSubImage.sprite = equippedSprite;
                    stateSubImage.gameObject.SetActive(true);
                    break;
                case States.CanBuy:
                    stateImage.sprite = canBuySprite;
                    stateImage.gameObject.SetActive(true);
                    break;
                case States.CanSellOrEquip:
                    stateImage.sprite = redStateSprite;
                    stateImage.gameObject.SetActive(true);
                    stateSubImage.sprite = canSellSprite;
                    stateSubImage.gameObject.SetActive(true);

                    // The sell states move the badge to the bottom-right corner.
                    rtState.anchorMin = rtState.anchorMax = rtState.pivot = new Vector2(1f, 0f);
                    break;
                case States.Locked:
                    lockImage.gameObject.SetActive(true);
                    break;
                case States.LockedCanSell:
                    stateImage.sprite = redStateSprite;
                    stateImage.gameObject.SetActive(true);
                    stateSubImage.sprite = canSellSprite;
                    stateSubImage.gameObject.SetActive(true);

                    rtState.anchorMin = rtState.anchorMax = rtState.pivot = new Vector2(1f, 0f);
                    break;
                case States.CanRewarded:
                    stateImage.sprite = greenStateSprite;
                    stateImage.gameObject.SetActive(true);
                    stateSubImage.sprite = canRewardedSprite;
                    stateSubImage.gameObject.SetActive(true);
                    break;
            }
        }
    }

    public Toggle Toggle
    {
        get
        {
            return toggle;
        }
    }

    public Image IconImage
    {
        get
        {
            return iconImage;
        }
    }

    public Transform SelectionPlace
    {
        get
        {
            return selectionPlace;
        }
    }

    public Transform ParentOnDrag { get; set; }

    public TovarData TovarData { get; set; }

    public ScrollRect AssignScrollRect { get; set; }

    public bool CanDragging { get; set; }

    private void OnEnable()
    {
        // The listener is added on each enable and cleared on disable, so enable cycles don't
        // stack it. RemoveAllListeners also drops any other runtime listeners on this toggle.
        Toggle.onValueChanged.AddListener((isOn) =>
        {
            OnToggleValueChanged(this, isOn);
        });
    }

    private void OnDisable()
    {
        Toggle.onValueChanged.RemoveAllListeners();
    }
    
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        // Presses on a non-interactable toggle neither select nor drag the item.
        if (!Toggle.interactable)
        {
            return;
        }

        isPointerHold = true;

        dragCoroutine = StartCoroutine(OnPointerDownCoroutine(eventData));
    }

    private IEnumerator OnPointerDownCoroutine(PointerEventData eventData)
    {
        float timeout = Time.time + 0.2f;
        Vector3[] testV = new Vector3[4];
        RectTransform.GetWorldCorners(testV);
        // The threshold is the press point plus a quarter of the item's world height. Pressed at y
        // 2.0 on an item 0.8 tall, the wait ends once the pointer goes above 2.2 or 0.2 s have
        // passed.
        maxYToDrag = H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition).y + (testV[1].y - testV[0].y) / 4f;

        yield return new WaitWhile(() => Time.time < timeout && H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition).y < maxYToDrag);

        // A scroll drag that ends during the wait clears isPointerHold through EndDragging, so the
        // item is then neither selected nor lifted.
        if (isPointerHold)
        {
            if (!toggle.isOn)
                toggle.isOn = true;
            if (CanDragging)
            {
                isDragging = true;
                OnDragStateChanged(this, true);
                startParent = transform.parent;
                startPosition = transform.position;
                startSiblingIndex = transform.GetSiblingIndex();

                // The clone keeps the item's place in the list. The original moves to ParentOnDrag
                // and keeps its world position, and raycasts pass through it so targets under the
                // pointer get the events.
                copyOnDrag = Instantiate(this);
                copyOnDrag.transform.SetParent(transform.parent);
                copyOnDrag.transform.SetSiblingIndex(startSiblingIndex);
                copyOnDrag.canvasGroup.alpha = 0f;
                copyOnDrag.canvasGroup.interactable = false;

                transform.SetParent(ParentOnDrag, true);
                canvasGroup.blocksRaycasts = false;

                SetDragPosition();
            }
        }

        dragCoroutine = null;
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        // The item receives drag events before the scroll view, so they are passed on to let the
        // list scroll; this also happens during an item drag.
        if (AssignScrollRect)
        {
            AssignScrollRect.OnBeginDrag(eventData);
        }
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (AssignScrollRect)
        {
            AssignScrollRect.OnDrag(eventData);
        }

        if (isDragging)
        {
            SetDragPosition();
        }
    }

    private void SetDragPosition()
    {
        Vector3 mPos = H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition);
        // The pointer position is in UI-camera world space, and z stays at the value captured when
        // the drag began.
        transform.position = new Vector3(mPos.x, mPos.y, startPosition.z);
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        if (AssignScrollRect)
        {
            AssignScrollRect.OnEndDrag(eventData);
        }

        EndDragging();
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (dragCoroutine != null)
        {
            // Releasing during the wait stops the pending lift.
            StopCoroutine(dragCoroutine);
            dragCoroutine = null;
        }

        EndDragging();
    }

    private void EndDragging()
    {
        isPointerHold = false;

        // OnEndDrag and OnPointerUp can both call this method; the isDragging guard makes the
        // second call only clear isPointerHold.
        if (isDragging)
        {
            isDragging = false;
            OnDragStateChanged(this, false);

            if (copyOnDrag)
            {
                Destroy(copyOnDrag.gameObject);
            }

            // The item goes back to its original parent and sibling index, keeps its world
            // position and becomes a raycast target again.
            transform.SetParent(startParent, true);
            transform.SetSiblingIndex(startSiblingIndex);
            canvasGroup.blocksRaycasts = true;
        }
    }

    public int Count
    {
        set
        {
            // A count of 1 or less hides the label: 1 shows nothing, 3 shows "3".
            if (value > 1)
            {
                count.text = value.ToString();
                count.gameObject.SetActive(true);
            }
            else
            {
                count.gameObject.SetActive(false);
            }
        }
    }
}
