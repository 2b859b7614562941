/*
 * Turns on while a tagged collider is inside its trigger. It stays off if it's disabled, if the
 * linked activator is permanently off, or if the lantern is in the Fire realm. Stay re-checks
 * these each physics step and turns off once one holds.
 */
using System.Linq;
using UnityEngine;

public class HighlightingTrigger : Activator
{
    public Activator activator;

    [Header("ALLOWED INTERACTIONS")]
    [Space(5)]

    public string[] TargetTags = new string[] { "Player" };

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Trigger messages also reach disabled components, so enabled is checked by hand.
        if (!enabled || activator.PermanentlyTurnOff || Lantern.Instance.CurrentRealm == Realm.Fire)
            return;

        if (!TargetTags.Any(collision.CompareTag))
            return;

        Activate();
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (!TargetTags.Any(collision.CompareTag))
            return;

        // Stay runs even when disabled, so a highlight that is still on switches off once the
        // linked activator locks.
        if (!enabled || activator.PermanentlyTurnOff) {
            Deactivate();
            return;
        }

        if (Lantern.Instance.CurrentRealm == Realm.Fire)
        {
            Deactivate();
            return;
        }

        // The On check avoids calling Activate every physics step.
        if (!On)
            Activate();
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (!enabled || activator.PermanentlyTurnOff)
            return;

        if (!TargetTags.Any(collision.CompareTag))
            return;

        Deactivate();
    }
}
