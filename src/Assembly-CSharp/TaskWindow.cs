/*
 * Shows the current task text in a panel. The panel can be pinned every LateUpdate just outside a
 * chosen corner of another UI element. It keeps the last task key and arguments, and while the
 * panel is active it re-renders the text when the language changes. Two preset widths size the
 * panel for town and for sea.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public enum PositionAnchor {LeftBottomCorner, LeftTopCorner, RightTopCorner, RightBottomCorner };

public class TaskWindow : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Text task_text;
    [SerializeField] private RectTransform canvasRectTransform;
    [SerializeField] private RectTransform localRT;
    [SerializeField] private RectTransform border;
    /// <summary>
    /// Set by SetNewPosition and cleared in OnDisable, so after the panel is re-enabled,
    /// SetNewPosition must be called again before it follows anything.
    /// </summary>
    private GameObject targetObject;
    private RectTransform targetRT;
    private PositionAnchor targetAnchor;
    private Quaternion localRotation;
    private bool hasTarget;

    private float panelWidthInTown = 224.9f;
    private float borderWidthInTown = 904.8f;

    private float panelWidthInTheSea = 163f;
    private float borderWidthInTheSea = 655f;

    private string last_task_string;
    private string[] last_task_args;

    void Start()
    {
        
    }

    private void OnEnable()
    {
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    private void OnDisable()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
        targetRT = null;
        targetObject = null;
        hasTarget = false;
    }

    private void LateUpdate()
    {
        if(hasTarget)
            UpdatePosition();
    }

    public void SetSizeInTheSea()
    {
        this.localRT.sizeDelta = new Vector2(this.panelWidthInTheSea, this.localRT.sizeDelta.y);
        this.border.sizeDelta = new Vector2(this.borderWidthInTheSea, this.border.sizeDelta.y);
    }

    public void SetSizeInTown()
    {
        this.localRT.sizeDelta = new Vector2(this.panelWidthInTown, this.localRT.sizeDelta.y);
        this.border.sizeDelta = new Vector2(this.borderWidthInTown, this.border.sizeDelta.y);
    }

    /// <summary>
    /// Treats the point as an offset from the canvas centre and turns it into a normalized 0 to 1
    /// anchor. Example: a canvas 1000 wide and x = -250 give (-250 + 500) / 1000 = 0.25.
    /// </summary>
    private Vector2 GetAnchorPositionOnCanvas(Vector3 target)
    {
        Rect canvasSize = canvasRectTransform.rect;

        Vector2 targetPosition = new Vector2(target.x + canvasSize.width / 2, target.y + canvasSize.height / 2);

        return new Vector2(targetPosition.x / canvasSize.width, targetPosition.y / canvasSize.height);
    }

    public void SetDefaultPosition()
    {
        
    }

    /// <summary>
    /// hasTarget is cleared first, so a null object or one without a RectTransform stops following.
    /// </summary>
    public void SetNewPosition(GameObject objectUI, PositionAnchor corner = PositionAnchor.LeftBottomCorner)
    {
        this.targetObject = objectUI;
        this.targetAnchor = corner;
        hasTarget = false;
        if (targetObject != null)
        {
            targetRT = objectUI.GetComponent<RectTransform>();

            if (targetRT != null)
            {
                hasTarget = true;
            }
            else
            {
                Debug.LogError("object dont has RectTransform");
            }
        }
    }
    /// <summary>
    /// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, which is the order of
    /// PositionAnchor, so (int)targetAnchor indexes the matching corner.
    /// </summary>
    private Vector3[] targetCorners = new Vector3[4];
    private void UpdatePosition()
    {
        // The target is unrotated while its corners are read, so the corners are axis-aligned; its
        // rotation is then restored.
        localRotation = targetRT.rotation;
        targetRT.rotation = Quaternion.identity;

        targetRT.GetWorldCorners(targetCorners);

        var anchorPosition = GetAnchorPositionOnCanvas(targetCorners[(int)targetAnchor]);

        targetRT.rotation = localRotation;

        localRT.anchorMin = anchorPosition;
        localRT.anchorMax = anchorPosition;

        // The pivot is set to the panel corner opposite the chosen target corner, plus a 10-unit
        // outward offset. For example, LeftBottomCorner uses pivot (1,1), so the panel's top-right
        // sits 10 left of and 10 below the target's bottom-left corner.
        switch (targetAnchor)
        {
            case PositionAnchor.LeftBottomCorner:
                localRT.pivot = Vector2.one;
                localRT.anchoredPosition = new Vector2(-10, -10);
                break;
            case PositionAnchor.LeftTopCorner:
                localRT.pivot = Vector2.right;
                localRT.anchoredPosition = new Vector2(-10, 10);
                break;
            case PositionAnchor.RightTopCorner:
                localRT.pivot = Vector2.zero;
                localRT.anchoredPosition = new Vector2(10, 10);
                break;
            case PositionAnchor.RightBottomCorner:
                localRT.pivot = Vector2.up;
                localRT.anchoredPosition = new Vector2(10, -10);
                break;
            default:
                break;
        }

    }

    public string GetFormattedString(string task, params string[] args)
    {
        // '#' becomes a line break and @{...}@ becomes an orange rich-text colour. The "@{" and
        // "}@" markers are replaced before string.Format runs, so their braces are gone by then
        // and only placeholders like {0} are filled from args.
        string formattedString = H_Localization.GetTextLang(task).Replace('#', '\n');
        formattedString = formattedString.Replace("@{", "<color=#EA8E3BFF>");
        formattedString = formattedString.Replace("}@", "</color>");

        if (args != null)
            formattedString = string.Format(formattedString, args);
        return formattedString;
    }

    public void SetCurrentTask(string task = null, params string[] args)
    {
        // The key and args are stored even when the task is empty, so a later language change
        // repeats the same call.
        last_task_string = task;
        last_task_args = args;
        if (string.IsNullOrEmpty(task))
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.task_text.text = GetFormattedString(task, args);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs only while the panel is active; a hidden panel is left hidden.
    /// </summary>
    public void OnLanguageChanged()
    {
        if (gameObject.GetActive())
            SetCurrentTask(last_task_string, last_task_args);
    }
}
