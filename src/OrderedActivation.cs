/*
 * Requires its inputs to turn on in array order. If any input is On while the one before it is
 * off, every input and this activator are deactivated. Once the last input is On in order, it
 * activates a single time, tracked by activated.
 */
using UnityEngine;

public class OrderedActivation : Activator
{
    [Header("INPUTS")]
    [Space(5)]

    public Activator[] Inputs = { };

    bool activated = false;

    public void Update()
    {
        for (int i = 1; i < Inputs.Length; i++)
        {
            if (Inputs[i].On && !Inputs[i - 1].On)
            {
                for (int j = 0; j < Inputs.Length; j++)
                {
                    Inputs[j].Deactivate();
                }
                Deactivate();
                return;
            }
        }
        if (Inputs[^1].On && activated == false)
        {
            activated = true;
            Activate();
        }
    }
}
