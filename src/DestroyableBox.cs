/*
 * When hit, plays its sound, hides its sprite and turns off its collider. It then sets isDestroyed
 * so that BoxBase.RealmChanged no longer re-enables the collider.
 */
using UnityEngine;

public class DestroyableBox : BoxBase
{
    public AudioSource Audio;

    SpriteRenderer spriteRenderer;
    Collider2D boxCollider;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider = GetComponent<Collider2D>();
    }

    public override void GetHit()
    {
        if (Audio != null)
        {
            Audio.PlayOneShot(Audio.clip);
        }

        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = false;
        }

        // Sheep-tagged objects also hide every SpriteRenderer in the object and its children, the
        // root included.
        if (gameObject.CompareTag("Sheep"))
        {
            SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            foreach(SpriteRenderer spriteRenderer in spriteRenderers)
            {
                spriteRenderer.enabled = false;
            }
        }

        boxCollider.enabled = false;
        isDestroyed = true;
    }
}
