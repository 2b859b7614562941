/*
 * Moves the enemy with its Rigidbody2D at a constant speed along a direction that flips on each
 * bump, and reapplies the velocity every frame. Touching the player calls the player's Respawn. A
 * Fireball hit hides both the Real and Spirit objects, sets isDead (which RealmEnabler reads) and
 * plays the optional death sound. Any other collision reverses the direction and starts a check
 * that reverses it again if the enemy has not moved.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Enemy : MonoBehaviour
{
    public AudioSource DeathSound;
    public GameObject Real;
    public GameObject Spirit;
    public Animator animator;
    public float speed = 1;
    public Vector2 startDirection = Vector2.up;

    private Vector2 direction;
    private Rigidbody2D rb;

    public bool isDead;

    private void Start()
    {
        direction = startDirection;
        rb = GetComponent<Rigidbody2D>();
        // rb must be assigned before this call, because SetVelocity writes to it.
        SetVelocity();
    }

    private void Update()
    {
        // This part is for testing when there are no collisions and therefor, no way to change the velocity of the object.
        SetVelocity();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        switch (collision.collider.tag)
        {
            case "Player":
                collision.gameObject.GetComponent<PlayerController>().Respawn();
                break;
            case "Fireball":
                Real.SetActive(false);
                Spirit.SetActive(false);
                isDead = true;
                if (DeathSound != null)
                {
                    DeathSound.Play();
                }
                break;
            default:
                ChangeDirection();
                // Each such collision starts its own check, so several checks can run at the same
                // time.
                StartCoroutine(CheckIfStuck());
                break;
        }
    }

    private IEnumerator CheckIfStuck()
    {
        yield return new WaitForSeconds(0.5f);
        var currentPosition = transform.position;
        yield return new WaitForSeconds(0.3f);
        // The object hasn't moved in the miliseconds passed. We have to stuck.
        if (currentPosition == transform.position)
        {
            ChangeDirection();
        }
    }

    private void ChangeDirection()
    {
        // For example, (0, 1) becomes (0, -1).
        direction *= -1;
        SetVelocity();
    }

    private void SetVelocity()
    {
        // Normalizing makes speed the magnitude: direction (3, 4) with speed 2 gives velocity
        // (1.2, 1.6). A zero direction normalizes to zero, so the enemy stays still.
        rb.velocity = speed * direction.normalized;

        animator.SetFloat("horizontal_movement", direction.normalized.x);
        animator.SetFloat("vertical_movement", direction.normalized.y);
        animator.SetFloat("speed", speed);
    }
}
