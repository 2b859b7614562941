/*
 * Base for hittable boxes that react to realm changes. RealmChanged makes the Rigidbody2D dynamic
 * only in MovableIn realms and turns the collider off in ColliderDisabledIn realms. Awake stores
 * the start position for ResetPosition.
 */
using System.Linq;
using UnityEngine;

public abstract class BoxBase : RealmActor, IHittable
{
    public Realm[] MovableIn;
    public Realm[] ColliderDisabledIn;
    Vector3 position;

    protected bool isDestroyed;

    public abstract void GetHit();

    private void Awake()
    {
        position = transform.position;
    }

    public override void RealmChanged(Realm realm)
    {
        bool movable = MovableIn.Contains(realm);

        GetComponent<Rigidbody2D>().bodyType = movable ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic;
        if (!movable)
        {
            // Zeroing velocity keeps a sliding box from carrying its motion into the kinematic
            // state.
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }

        bool colliderDisabled = ColliderDisabledIn.Contains(realm);

        // Once destroyed, the collider stays off whatever the realm.
        if (!isDestroyed)
            GetComponent<Collider2D>().enabled = !colliderDisabled;
    }

    protected void ResetPosition()
    {
        transform.position = position;
    }
}
