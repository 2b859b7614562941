/*
 * Each frame, activates when every input is On (an empty Inputs array qualifies) and deactivates
 * otherwise.
 */
using System.Linq;
using UnityEngine;

public class And : Activator
{
    [Header("INPUTS")]
    [Space(5)]

    public Activator[] Inputs = { };

    public bool DisableInputsOnActivation = false;

    void Update()
    {
        if (Inputs.All(i => i?.On == true))
        {
            // All is used only to visit each input, locking it with PermanentlyTurnOff and
            // clearing its tag.
            if (DisableInputsOnActivation)
                Inputs.All(i =>
                {
                    i.PermanentlyTurnOff = true;
                    i.gameObject.tag = "Untagged";
                    return true;
                });

            Activate();
        }
        else
            Deactivate();
    }
}
