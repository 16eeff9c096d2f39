/*
 * Base window that shows or hides a shield and a body together. Close also pops
 * GUIWindowsController's stack, while Hide does not.
 */
using UnityEngine;

public class BaseWindow : MonoBehaviour
{
    [SerializeField]
    protected GameObject backScreenShield;
    [SerializeField]
    protected GameObject windowBody;

    public virtual void Open()
    {
        backScreenShield.SetActive(true);
        windowBody.SetActive(true);
    }

    public virtual void Close()
    {
        backScreenShield.SetActive(false);
        windowBody.SetActive(false);
        // Pop reopens the window below, so Close must only be used on the window at the top of the
        // stack.
        GUIWindowsController.Instance.Pop();
    }

    /// <summary>
    /// Used by the controller when a new window covers this one, so it leaves the stack unchanged.
    /// </summary>
    public virtual void Hide()
    {
        backScreenShield.SetActive(false);
        windowBody.SetActive(false);
    }

    public virtual bool IsOpened()
    {
        // Reports only the body's own active flag; the shield is not checked.
        return windowBody.activeSelf;
    }
}
