/*
 * Remembers the last selected UI object and selects it again whenever the EventSystem selection
 * becomes null. This keeps keyboard or gamepad navigation from losing focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PreventDeselectionGroup : MonoBehaviour
{
    private EventSystem evt;
    private GameObject sel;
    
    void Start()
    {
        evt = EventSystem.current;
    }
    
    void Update()
    {
        if (evt.currentSelectedGameObject != null && evt.currentSelectedGameObject != sel)
        {
            sel = evt.currentSelectedGameObject;
        }
        else if (sel != null && evt.currentSelectedGameObject == null)
        {
            evt.SetSelectedGameObject(sel);
        }
    }
}
