/*
 * Use pushes the button: it activates, waits TimeOut seconds and deactivates, ignoring presses in
 * the Fire realm.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class Button : ActivatorOnUse
{
    public float TimeOut = 1f;

    protected override void Use()
    {
        if (Lantern.Instance.CurrentRealm == Realm.Fire)
            return;

        StartCoroutine(Push());
    }

    IEnumerator Push()
    {
        // A press while already On ends here, so overlapping presses start no second timer.
        if (On)
        {
            yield break;
        }

        Activate();

        yield return new WaitForSeconds(TimeOut);

        Deactivate();
    }
}
