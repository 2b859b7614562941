/*
 * When hit, plays its sound and hides its sprite and collider. It then sets Enabled false on any
 * RealmEnabler or RealmDisabler on the same object.
 */
using UnityEngine;

public class DestroyableDoor : MonoBehaviour, IHittable
{
    public AudioSource Audio;

    SpriteRenderer spriteRenderer;
    Collider2D boxCollider;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider = GetComponent<Collider2D>();
    }

    public void GetHit()
    {
        if (Audio != null)
        {
            Audio.PlayOneShot(Audio.clip);
        }

        spriteRenderer.enabled = false;
        boxCollider.enabled = false;

        // Either component may be absent; a missing one is skipped.
        RealmEnabler realmEnabler = GetComponent<RealmEnabler>();
        RealmDisabler realmDisabler = GetComponent<RealmDisabler>();

        if (realmEnabler != null)
        {
            realmEnabler.Enabled = false;
        }

        if (realmDisabler != null)
        {
            realmDisabler.Enabled = false;
        }
    }
}
