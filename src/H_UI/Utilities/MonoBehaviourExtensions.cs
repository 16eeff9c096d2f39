/*
 * Runs an action at the end of the current frame, through a coroutine on the given behaviour.
 */
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    public static void ActionAfterFrame(this MonoBehaviour monoBehaviour, System.Action action)
    {
        // If that behaviour's object is deactivated or destroyed first, the action never runs.
        monoBehaviour.StartCoroutine(ActionAfterFrameCoroutine(action));
    }

    private static IEnumerator ActionAfterFrameCoroutine(System.Action action)
    {
        yield return new WaitForEndOfFrame();
        action.Invoke();
    }
}
