/*
 * Reacts to realm changes by showing or hiding this object, depending on whether the new realm is
 * listed in EnabledIn. The first matching mode wins, in this order: deactivate the whole object,
 * fade a Light2D, skip a dead enemy, make the sprite semi-transparent and move it to another
 * layer, or fade the sprite and toggle its collider. Light and colour fades run as coroutines over
 * TweenTime seconds. They share one coroutine field, so a new fade stops the previous one. On an
 * inactive object the final value is set at once, because Unity cannot start coroutines there.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class RealmEnabler : RealmActor
{
    // Create an array of realms
    public Realm[] EnabledIn;
    /// <summary>
    /// Opacity used only by the OnlyMakeTranparent mode outside enabled realms; 0.3 leaves the
    /// sprite 30% opaque.
    /// </summary>
    public float alpha = 0.3f;
    public bool OnlyMakeTranparent;
    public float TweenTime = 0.3f;
    public Enemy enemy;

    // Store a refference to the coroutine so it can be set to null
    private Coroutine coroutine;
    public bool DisableObject;

    // Adjust light
    public bool Light;
    public float LightOnIntensity = 1.44f;
    public float LightOffIntensity;

    public override void RealmChanged(Realm realm)
    {
        // When Enabled is false, realm changes are ignored and nothing is touched.
        if (!Enabled)
        {
            return;
        }
        if (DisableObject)
        {
            // Check if the current realm is the one this object is allowed to exist in.
            gameObject.SetActive(EnabledIn.Contains(realm));
            return;
        }

        if (Light)
        {
            var light = GetComponent<Light2D>();
            if (EnabledIn.Contains(realm))
            {
                // StartCoroutine fails on an inactive GameObject, so the target intensity is
                // applied immediately instead.
                if (!gameObject.activeInHierarchy)
                {
                    light.intensity = LightOnIntensity;
                    return;
                }
                // Stop the previous color change
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }

                coroutine = StartCoroutine(SetLightIntensity(light, LightOnIntensity));
                return;
            }
            else
            {
                if (!gameObject.activeInHierarchy)
                {
                    light.intensity = LightOffIntensity;
                    return;
                }
                // Stop the previous color change
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }

                coroutine = StartCoroutine(SetLightIntensity(light, LightOffIntensity));
                return;
            }
        }

        // If we are changing an enemy, we need to check if they are dead first.
        if (gameObject.CompareTag("Enemy"))
        {
            if (enemy == null)
            {
                Debug.Log("Something with the Enemy tag didn't provide an Enemy reference.");
                return;
            }
            // A dead enemy is left as it is, so a realm change does not reveal it again.
            if (enemy.isDead)
            {
                return;
            }
        }

        // This branch is used only for SpiritPassable objects.
        if (OnlyMakeTranparent)
        {
            if (!EnabledIn.Contains(realm))
            {
                // The true argument also searches inactive children; only the first SpriteRenderer
                // found is changed.
                var spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
                ChangeColor(spriteRenderer, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha));
                gameObject.layer = LayerMask.NameToLayer("SpiritPassable");
            }
            else
            {
                var spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
                ChangeColor(spriteRenderer, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1));
                gameObject.layer = LayerMask.NameToLayer("Default");
            }
            return;
        }

        // Check if the current realm is the one this object is allowed to exist in.
        if (!EnabledIn.Contains(realm))
        {
            // A missing collider is allowed, and only the sprite fades.
            var collider = GetComponentInChildren<Collider2D>(true);
            var spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
            if (collider != null)
            {
                collider.enabled = false;
            }
            // Keeps the sprite's RGB and fades only alpha, here to fully transparent.
            ChangeColor(spriteRenderer, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0));
        }
        else
        {
            var collider = GetComponentInChildren<Collider2D>(true);
            var spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);
            if (collider != null)
            {
                collider.enabled = true;
            }
            ChangeColor(spriteRenderer, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1));
        }
    }

    private void ChangeColor(SpriteRenderer spriteRenderer, Color newColor)
    {
        // Check if the object is active
        if (!gameObject.activeInHierarchy)
        {
            spriteRenderer.color = newColor;
            return;
        }
        // Stop the previous color change
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        coroutine = StartCoroutine(SetSpriteRendererColor(spriteRenderer, newColor));
    }

    private IEnumerator SetSpriteRendererColor(SpriteRenderer spriteRenderer, Color newColor)
    {
        var time = 0f;
        // The start colour is captured once, so each step interpolates from the original colour
        // rather than from the previous step.
        var currentColor = spriteRenderer.color;
        while (time < 1f)
        {
            yield return new WaitForEndOfFrame();
            // With TweenTime 0.3 at 60 fps, each step adds about 0.056, so the fade takes about 18
            // frames. With TweenTime 0 the step is infinite and the fade ends after one frame.
            time += Time.deltaTime / TweenTime;
            // Color.Lerp clamps t to 1, so overshooting on the last frame still lands on newColor.
            spriteRenderer.color = Color.Lerp(currentColor, newColor, time);
        }

        spriteRenderer.color = newColor;
    }

    private IEnumerator SetLightIntensity(Light2D light, float newIntensity)
    {
        var time = 0f;
        var currentIntensity = light.intensity;
        while (time < 1f)
        {
            yield return new WaitForEndOfFrame();
            // Same timing as the colour fade; Mathf.Lerp also clamps t to 1.
            time += Time.deltaTime / TweenTime;
            light.intensity = Mathf.Lerp(currentIntensity, newIntensity, time);
        }

        light.intensity = newIntensity;
    }
}
