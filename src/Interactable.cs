/*
 * Tints the first SpriteRenderer on the object or its children blue while a Player-tagged collider
 * is inside its trigger, and back to white when it leaves.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Interactable : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            GetComponentInChildren<SpriteRenderer>().color = Color.blue;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            GetComponentInChildren<SpriteRenderer>().color = Color.white;
        }
    }
}
