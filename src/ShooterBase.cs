/*
 * Provides fireball shooting for subclasses, which supply the direction. Shoot enforces a
 * cooldown, plays the optional sound, and spawns FireballPrefab at an offset.
 */
using UnityEngine;

public abstract class ShooterBase : MonoBehaviour
{
    public GameObject FireballPrefab;
    public Vector3 fireballShift = Vector3.zero;
    public float fireballCooldown = 0.5f;
    public Realm[] CanShootIn;

    public AudioSource Audio;

    private float lastFireballTime;

    // Calculate the direction of the fireball
    protected abstract Vector3 GetShootDirection();

    // Shoot a fireball
    protected void Shoot()
    {
        // lastFireballTime starts at 0, so no shot fires until Time.time reaches fireballCooldown.
        if (Time.time - lastFireballTime < fireballCooldown) return;

        if (Audio != null)
        {
            Audio.PlayOneShot(Audio.clip);
        }

        GameObject fireball = Instantiate(FireballPrefab);
        fireball.transform.position = transform.position + fireballShift;
        // The prefab must carry a Fireball component.
        fireball.GetComponent<Fireball>().ShootDirection = GetShootDirection();
        lastFireballTime = Time.time;
    }
}
