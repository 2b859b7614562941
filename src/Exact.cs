/*
 * Activates each frame when every input's Activator is assigned and its On equals the expected
 * Output, and deactivates otherwise; an empty array activates.
 */
using System.Linq;
using UnityEngine;

public class Exact : Activator
{

    [Header("INPUTS")]
    [Space(5)]

    public ActivatorOutput[] Inputs = { };

    void Update()
    {
        if (Inputs.All(i => i.Activator != null && i.Activator.On == i.Output))
        {
            Activate();
        } else
        {
            Deactivate();
        }
    }
}
