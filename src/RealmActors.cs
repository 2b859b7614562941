/*
 * RealmActor is the base for components that react to realms. When Enabled, each one registers
 * with Lantern through Init during Lantern.Awake and unregisters on destroy. It must handle
 * RealmChanged and may override RealmEnabled. RealmDisabler reacts to a realm change in one mode,
 * chosen by flags in this order: toggle the whole GameObject, fade a Light2D's intensity, or fade
 * the sprite's alpha. The alpha fade either makes the sprite semi-transparent with a layer swap,
 * or fully invisible with its collider off. Its fades share one coroutine field, so a newer fade
 * cancels an older one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Light2D = UnityEngine.Experimental.Rendering.Universal.Light2D;

[ExecuteInEditMode]
public abstract class RealmActor : MonoBehaviour
{
    /// <summary>
    /// Enabled is read when Init runs, so a component unchecked at that point is never registered.
    /// </summary>
    public bool Enabled = true;

    public abstract void RealmChanged(Realm realm);

    public void Init()
    {
        // This relies on Lantern.Instance already being set, which Lantern.Awake does before
        // calling Init.
        if (Enabled)
            Lantern.Instance.RealmActors.Add(this);
    }
    
    protected void OnDestroy()
    {
        // The Lantern may already be gone when objects are destroyed, for example on a scene
        // unload, hence the null check.
        if (Lantern.Instance != null)
            Lantern.Instance.RealmActors.Remove(this);
    }

    public virtual void RealmEnabled(Realm realm) {}
}

public class RealmDisabler : RealmActor
{
    /// <summary>
    /// DisabledIn lists the realms where this object is hidden, switched off or made passable.
    /// </summary>
    public Realm[] DisabledIn;
    public bool OnlyMakeTranparent;
    public Enemy enemy;
    public float alpha = 0.2f;
    public float TweenTime = 0.3f;
    public bool DisableObject;
    public bool Light;
    public float LightOnIntensity = 1.44f;
    public float LightOffIntensity;
    
    private Coroutine coroutine;

    public override void RealmChanged(Realm realm)
    {
        if (!Enabled) return;
        if (DisableObject) 
        {
            // The object stays registered while inactive, so a later realm change can reactivate
            // it.
            gameObject.SetActive(!DisabledIn.Contains(realm)); 
            return; 
        }
        
        if (Light)
        {
            var light = GetComponent<Light2D>();
            if(!DisabledIn.Contains(realm))
            {
                // Inactive objects cannot run coroutines, so the target intensity is set directly.
                if (!gameObject.activeInHierarchy)
                {
                    light.intensity = LightOnIntensity;
                }
                else
                {
                    // Light and colour fades share this coroutine field, so starting one stops
                    // whichever fade was running.
                    if(coroutine != null)
                        StopCoroutine(coroutine);
                    coroutine = StartCoroutine(SetLightIntensity(light, LightOnIntensity));
                }
            }
            else
            {
                if (!gameObject.activeInHierarchy)
                {
                    light.intensity = LightOffIntensity;
                }
                else
                {
                    if(coroutine != null)
                        StopCoroutine(coroutine);
                    coroutine = StartCoroutine(SetLightIntensity(light, LightOffIntensity));
                }
            }

            return;
        }
        
        // A dead enemy keeps its current look. A tagged object with no enemy reference logs a
        // message and does nothing.
        if (gameObject.CompareTag("Enemy"))
        {
            if (enemy == null)
            {
                Debug.Log("Something with the Enemy tag didn't provide an Enemy reference.");
                return;
            }
            else if (enemy.isDead) 
            { 
                return; 
            }
        }
        
        if (OnlyMakeTranparent)
        {
            if (DisabledIn.Contains(realm))
            {
                var spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
                // Only alpha changes and the RGB is kept. With the default alpha of 0.2 the sprite
                // stays faintly visible.
                ChangeColor(spriteRenderer, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha));
                //makes passable by changing the layer
                gameObject.layer = LayerMask.NameToLayer("SpiritPassable");
            }
            else
            {
                var spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
                ChangeColor(spriteRenderer, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1f));
                // Leaving a disabling realm sets the layer to Default, whatever layer the object
                // had before.
                gameObject.layer = LayerMask.NameToLayer("Default");
            }            
        }
        else
        {
            if (DisabledIn.Contains(realm))
            {
                var collider = GetComponentInChildren<Collider2D>(true);
                var spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
                // The collider is optional, so sprite-only objects just fade.
                if (collider != null)
                {
                    // The collider is disabled as well as the sprite made invisible, so nothing
                    // collides with the object.
                    collider.enabled = false;
                }
                ChangeColor(spriteRenderer, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f));
            }
            else
            {
                var collider = GetComponentInChildren<Collider2D>(true);
                var spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
                if (collider != null)
                {
                    collider.enabled = true;
                }
                ChangeColor(spriteRenderer, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1f));
            }
        }
        
    }

    private void ChangeColor(SpriteRenderer spriteRenderer, Color newColor)
    {
        if (!gameObject.activeInHierarchy)
        {
            spriteRenderer.color = newColor;
        }
        else
        {
            if(coroutine != null)
                StopCoroutine(coroutine);
            coroutine = StartCoroutine(SetSpriteRendererColor(spriteRenderer, newColor));
        }
        
    }

    private IEnumerator SetSpriteRendererColor(SpriteRenderer spriteRenderer, Color newColor)
    {
        var time = 0f;
        var currentColor = spriteRenderer.color;
        while(time < 1f)
        {       
            yield return new WaitForEndOfFrame();
            // For example, with the default TweenTime of 0.3 at 60 fps, time grows by about 0.056
            // per frame, so the fade takes about 18 frames.
            time += Time.deltaTime / TweenTime;
            spriteRenderer.color = Color.Lerp(currentColor, newColor, time);
        }

        spriteRenderer.color = newColor;
    }
    
    private IEnumerator SetLightIntensity(Light2D light, float newIntensity)
    {
        var time = 0f;
        // The fade starts from the intensity in place now, so an interrupted fade continues from
        // where it stopped.
        var currentIntensity = light.intensity;
        while(time < 1f)
        {       
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime / TweenTime;
            light.intensity = Mathf.Lerp(currentIntensity, newIntensity, time);
        }

        light.intensity = newIntensity;
    }
}
