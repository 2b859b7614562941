/*
 * Activates while a collider with one of TargetTags is inside its trigger, and deactivates when
 * one leaves. Stay re-activates each physics step without the enabled check, so the trigger turns
 * back on if something else switched it off.
 */
using System.Linq;
using UnityEngine;

[SelectionBase]
public class OnTrigger : Activator
{
    [Header("ALLOWED INTERACTIONS")]
    [Space(5)]

    public string[] TargetTags = new string[] { "Player" };

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!enabled)
            return;

        if (!TargetTags.Any(collision.CompareTag))
            return;

        Activate();
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (!TargetTags.Any(collision.CompareTag))
            return;

        Activate();
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (!enabled)
            return;

        if (!TargetTags.Any(collision.CompareTag))
            return;

        Deactivate();
    }
}
