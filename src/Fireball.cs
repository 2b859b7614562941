/*
 * A projectile that moves along ShootDirection at Speed units per second and wobbles its Sprite
 * child sideways on a sine wave. It is destroyed after Lifespan frames or on its first collision,
 * calling GetHit on any IHittable it struck.
 */
using UnityEngine;

public class Fireball : MonoBehaviour
{
    public float Speed = 5f;
    public float WaveAmplitude = 0.05f;
    public float WaveLength = 20f;
    public float Lifespan = 100f;
    public Vector3 ShootDirection;
    public Transform Sprite;

    public GameObject ExplosionPrefab;

    float offset;

    void Awake()
    {
        // Random phase so fireballs fired together don't wobble in step.
        offset = UnityEngine.Random.Range(0, 100);
    }

    void Update()
    {
        float distance = Time.deltaTime * Speed;

        transform.Translate(ShootDirection.normalized * distance);

        float x = offset * 40 + Time.time * WaveLength;
        // (-y, x) is ShootDirection turned 90 degrees, so the wobble is perpendicular to travel.
        Sprite.localPosition = new Vector3(-ShootDirection.y, ShootDirection.x, 0) * (Mathf.Sin(x) * WaveAmplitude);

        // Counts frames, not seconds, so the travel distance depends on frame rate.
        Lifespan--;

        if (Lifespan <= 0)
        {
            Destroy(gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        collision.collider.GetComponent<IHittable>()?.GetHit();

        Destroy(gameObject);
    }
}
