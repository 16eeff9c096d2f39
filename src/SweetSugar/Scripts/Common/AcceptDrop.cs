/*
 * Lets a UI element receive drops: OnDrop takes the Drag component from the dragged object and
 * passes it to inspector listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class AcceptDrop : BaseMonoBehaviour, IDropHandler
{        
    [SerializeField]
    private OnDropEvent onDropEvent;
            
    public void OnDrop(PointerEventData eventData)
    {
        // Drops of objects that have no Drag component raise no event.
        Drag drag = eventData.pointerDrag.GetComponent<Drag>();

        if(drag)
        {
            onDropEvent.Invoke(drag);
        }
    }

    /// <summary>
    /// A concrete subclass gives the inspector a serializable type for UnityEvent&lt;Drag&gt;.
    /// </summary>
    [System.Serializable]
    public class OnDropEvent : UnityEvent<Drag>
    {
    }
}
