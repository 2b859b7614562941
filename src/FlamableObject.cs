/*
 * Being hit activates it; when Timed, it deactivates after CountDown seconds. Each hit starts its
 * own coroutine, so an earlier hit's timer can turn it off before a later one's ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlamableObject : Activator, IHittable
{
    public bool Timed = true;
    public float CountDown;

    public void GetHit()
    {
        StartCoroutine(OnFire());
    }

    IEnumerator OnFire()
    {
        Activate();

        if (!Timed)
            yield break;

        yield return new WaitForSeconds(CountDown);

        Deactivate();
    }
}
