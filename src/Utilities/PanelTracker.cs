/*
 * Invokes the serialized event every time the component becomes enabled, the first activation
 * included.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelTracker : MonoBehaviour
{
    [SerializeField] private UnityEvent onEnableEvent;

    private void OnEnable()
    {
        if (onEnableEvent != null)
        {
            onEnableEvent.Invoke();
        }
    }
}
