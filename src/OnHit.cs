/*
 * Activates when hit; once On, further hits do nothing, since Activate returns early.
 */
using UnityEngine;

public class OnHit : Activator, IHittable
{
    public void GetHit()
    {
        Activate();
    }
}
