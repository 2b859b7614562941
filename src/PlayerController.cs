/*
 * Moves the player with physics forces from the input axes on each physics step, feeds the
 * Animator, and keeps the last cardinal facing for idle poses and shooting. A spawn point starts
 * at the initial position and moves to each Checkpoint the player touches. Respawn freezes time
 * and passes a callback to FadeDeath that puts the player back at that spawn point. Entering
 * Interactable triggers shows the button prompt; exiting Interactable or Untagged colliders hides
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MovementBase
{
    /// <summary>
    /// Animator parameter hashes are computed once and shared by every instance.
    /// </summary>
    private static readonly int HorizontalMovement = Animator.StringToHash("horizontal_movement");
    private static readonly int VerticalMovement = Animator.StringToHash("vertical_movement");
    private static readonly int MovementSpeed = Animator.StringToHash("speed");

    public Vector3 LastNonZeroDirection { get; private set; }

    public Vector2 Speed;
    public Animator animator;
    public Image buttonHelp;
    private Vector3 spawnPoint;
    public AudioSource DeathSound;

    private Rigidbody2D rigidbody2D;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        spawnPoint = transform.position;
    }

    public void Respawn()
    {
        if (DeathSound == null)
            Debug.Log("No death sound in Player");
        else
            DeathSound.PlayOneShot(DeathSound.clip);
        Time.timeScale = 0f;
        FadeToBlack.current.FadeDeath(()=> transform.position = spawnPoint, 1f);
    }

    void FixedUpdate()
    {
        var movementDirection =
            Vector2.ClampMagnitude(new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")), 1f);
        CurrentSpeed = movementDirection.magnitude;

        var movementX = movementDirection.x;
        var movementY = movementDirection.y;
        
        // The facing updates only while there is input, so the last direction is kept when the
        // player stands still.
        if (CurrentSpeed > 0)
        {
            var x = movementX;
            var y = movementY;
            // The facing snaps to the stronger axis. For example, (0.3, -0.8) becomes (0, -1), and
            // ties go to vertical.
            if (Math.Abs(x) > Math.Abs(y))
            {
                y = 0;
                x = Math.Sign(x);
            }
            else
            {
                x = 0;
                y = Math.Sign(y);
            }

            LastNonZeroDirection = new Vector3(x, y, 0);
        }
        animator.SetFloat(HorizontalMovement, movementX);
        animator.SetFloat(VerticalMovement, movementY);
        
        animator.SetFloat(MovementSpeed, CurrentSpeed);
        animator.SetFloat("last_horizontal", LastNonZeroDirection.x);
        animator.SetFloat("last_vertical", LastNonZeroDirection.y);
        // The force is the raw clamped input scaled per axis by Speed, not the snapped facing.
        rigidbody2D.AddForce(new Vector2(movementX * Speed.x, movementY * Speed.y));
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Interactable"))
        {
            buttonHelp.gameObject.SetActive(true);
        }

        // Touching a checkpoint moves the respawn point to that checkpoint's position.
        if (collision.CompareTag("Checkpoint"))
        {
            spawnPoint = collision.gameObject.transform.position;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving an Untagged collider also hides the prompt.
        if (collision.CompareTag("Interactable") || collision.CompareTag("Untagged"))
        {
            buttonHelp.gameObject.SetActive(false);
        }
    }
}
