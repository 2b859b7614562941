/*
 * Use toggles the switch, except while the lantern is in the Fire realm.
 */
using UnityEngine;

[SelectionBase]
public class Switch : ActivatorOnUse
{
    protected override void Use()
    {
        if (Lantern.Instance.CurrentRealm == Realm.Fire)
            return;

        Toggle();
    }
}
