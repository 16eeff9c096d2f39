/*
 * Adds a CanvasGroup that stops the element and its children from taking input or blocking pointer
 * events, and can also turn off their transition visuals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class RectTransformExtensions
{
    public static void MakeNonInteractable(this RectTransform rectTransform, bool disableTransitions = false)
    {
        var canvasGroup = rectTransform.gameObject.AddComponent<CanvasGroup>();
        canvasGroup.interactable = canvasGroup.blocksRaycasts = false;

        // Disable animated state transitions
        if (disableTransitions)
        {
            var selectables = new List<Selectable>();
            selectables.AddRange(rectTransform.GetComponents<Selectable>());
            // GetComponentsInChildren includes the object itself, so its own Selectables appear
            // twice and only get the same assignment again.
            selectables.AddRange(rectTransform.GetComponentsInChildren<Selectable>());
            foreach (var selectable in selectables)
            {
                selectable.transition = Selectable.Transition.None;
            }
        }
    }
}
