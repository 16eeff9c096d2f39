/*
 * Keeps a stack of open windows. Push hides the current top window and disables the main menu's
 * CanvasGroup when the stack was empty. Pop removes the top window, then reopens the next one or
 * re-enables the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GUIWindowsController : MonoBehaviour
{
    private static GUIWindowsController instance;

    [SerializeField]
    private UnityEvent onBackKeyPressed;

    /// <summary>
    /// Created in Start, so Push or Pop before Start runs would meet a null stack.
    /// </summary>
    private Stack<BaseWindow> windows;
    public static bool isDisabledBackButton = false; 
    public static bool isDisabledMenuSettings = false; 
    public static GUIWindowsController Instance
    {
        get
        {
            if (instance == null)
            {
                // Found lazily in the scene the first time it is accessed, then replaced by the
                // instance whose Start runs.
                instance = GameObject.FindObjectOfType<GUIWindowsController>();
            }
            return instance;
        }
    }

    private void Start()
    {
        windows = new Stack<BaseWindow>();
        instance = this;
    }

    public void Push(BaseWindow window, bool hidePrevious = true)
    {
        // With hidePrevious false, the window below stays visible under the new one.
        if (windows.Count > 0)
        {
            if (hidePrevious)
            {
                windows.Peek().Hide();
            }
        }
        else
        {
            H_Menu.singletone.UserMainUI.GetComponent<CanvasGroup>().interactable = false;
        }

        windows.Push(window);
    }

    public void Pop()
    {
        // Popping an empty stack does nothing.
        if (windows.Count > 0)
        {
            windows.Pop();
            if (windows.Count > 0)
            {
                // Open re-activates the shield and body that Hide turned off during Push.
                windows.Peek().Open();
            }
            else
            {
                H_Menu.singletone.UserMainUI.GetComponent<CanvasGroup>().interactable = true;
            }
        }
    }

    public void CloseAndPop()
    {
    }

    #region private methods

    void Update()
    {
        
    }

    void ExitApp()
    {
      
        Application.Quit();
    }

    void CloseMessage()
    {
        
    }

    #endregion
}
