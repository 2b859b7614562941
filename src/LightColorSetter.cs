/*
 * Fades this object's Light2D toward a colour set per realm whenever Lantern reports a realm
 * change. Inactive objects get the colour at once. Active ones run a coroutine that lerps over
 * TweenTime seconds, and a new change cancels any fade still running.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class LightColorSetter : RealmActor
{
    public float TweenTime = 0.5f;
    public Color Basic;
    public Color Spirit;
    public Color Fire;
    public Color Magic;
    public Color Nature;
    
    private Coroutine coroutine;
    private Color CurrentColor;
    private Color NewColor;
    
    public override void RealmChanged(Realm realm)
    {
        var light = GetComponent<Light2D>();
        // NewColor is a field, so the running coroutine reads the target that was set last.
        NewColor = realm switch
        {
            Realm.Basic => Basic,
            Realm.Spirit => Spirit,
            Realm.Fire => Fire,
            Realm.Magic => Magic,
            Realm.Nature => Nature,
            _ => throw new ArgumentOutOfRangeException(nameof(realm), realm, null)
        };
        // Coroutines cannot start on an inactive GameObject, so the colour is assigned directly.
        if (!gameObject.activeInHierarchy)
        {
            light.color = NewColor;
        }
        else
        {
            // The previous fade is stopped so that two coroutines do not write the colour at once.
            if(coroutine != null)
                StopCoroutine(coroutine);
            coroutine = StartCoroutine(SetLightColor(light));
        }
    }

    private IEnumerator SetLightColor(Light2D light)
    {
        var time = 0f;
        // The fade starts from the colour in place now, which may be partway through an
        // interrupted fade.
        CurrentColor = light.color;
        while(time < 1f)
        {       
            yield return new WaitForEndOfFrame();
            // For example, with TweenTime 0.5 at 60 fps, time grows by about 0.033 per frame, so
            // the fade takes about 30 frames.
            time += Time.deltaTime / TweenTime;
            light.color = Color.Lerp(CurrentColor, NewColor, time);
        }

        light.color = NewColor;
    }
}
