/*
 * Activates each frame while Input is assigned and off; with no Input it stays deactivated.
 */
using UnityEngine;

public class Not : Activator
{
    [Header("INPUTS")]
    [Space(5)]

    public Activator Input;

    void Update()
    {
        if (Input != null && !Input.On)
        {
            Activate();
        }
        else
            Deactivate();
    }
}
