/*
 * Invokes ActionOnCancel when the event system sends a cancel event to this selected UI object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CancelHandler : MonoBehaviour, ICancelHandler
{
    public UnityEvent ActionOnCancel;

    public void OnCancel(BaseEventData eventData)
    {
        ActionOnCancel.Invoke();
    }
}
