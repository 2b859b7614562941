/*
 * Activates each frame when any input is On, skipping nulls; an empty array stays off.
 */
using System.Linq;
using UnityEngine;

public class Or : Activator
{
    [Header("INPUTS")]
    [Space(5)]

    public Activator[] Inputs = { };

    void Update()
    {
        if (Inputs.Any(i => i?.On == true))
            Activate();
        else
            Deactivate();
    }
}
