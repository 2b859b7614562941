/*
 * Follows the component's own enabled state: enabling activates and disabling deactivates.
 */
using UnityEngine;

public class OnEnableAndDisable : Activator
{
    void OnEnable()
    {
        Activate();
    }

    void OnDisable()
    {
        Deactivate();
    }
}
