/*
 * Base for activators driven by the Use button. A trigger collider tracks whether an object
 * carrying one of TargetTags is inside, and while it is, each frame the button goes down calls the
 * subclass's Use. Awake only warns about a non-trigger collider, since the enter and exit
 * callbacks here need a trigger.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public abstract class ActivatorOnUse : Activator
{
    [Header("ALLOWED INTERACTIONS")]
    [Space(5)]

    public string[] TargetTags = new string[] { "Player" };

    bool playerInside = false;

    protected abstract void Use();

    void Awake()
    {
        if (!GetComponent<Collider2D>().isTrigger)
            Debug.LogWarning("This script requires a trigger collider.");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!TargetTags.Any(collision.CompareTag))
            return;

        playerInside = true;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (!TargetTags.Any(collision.CompareTag))
            return;

        playerInside = false;
    }

    void Update()
    {
        if (!playerInside)
            return;

        if (Input.GetButtonDown("Use"))
        {
            Use();
        }
    }
}
