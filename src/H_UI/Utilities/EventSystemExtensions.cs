/*
 * Both overloads test the default pointer, so pointerIndex does not change the result.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class EventSystemExtensions
{
    public static bool IsPointerOverGameObjectCP(this EventSystem eventSystem)
    {
        return eventSystem.IsPointerOverGameObject();
    }

    public static bool IsPointerOverGameObjectCP(this EventSystem eventSystem, int pointerIndex)
    {
        return eventSystem.IsPointerOverGameObject();
    }
}
