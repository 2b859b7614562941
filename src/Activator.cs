/*
 * Holds an on/off state that Activate, Deactivate and Toggle change, each then calling
 * UpdateObjects to fire the matching UnityEvents and set the listed GameObjects active or
 * inactive. Start runs UpdateObjects once so the scene matches the initial On value. That first
 * pass skips the ExceptFirst events. PermanentlyTurnOff blocks every state change and refresh.
 * With ExecuteInEditMode, Start and so UpdateObjects also run in the editor.
 */
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class Activator : MonoBehaviour
{
    [Space(10)]
    public bool On = false;

    [Header("ON ACTIVATION")]
    [Space(5)]
    public bool DisableWhenTriggered = false;
    public bool DestroyGameObjectWhenTriggered = false;
    public bool PermanentlyTurnOff = false;
    [Space(10)]
    public UnityEvent InvokeOnActivation;
    public UnityEvent InvokeOnActivationExceptFirst;

    [Header("ON DEACTIVATION")]
    [Space(5)]
    public UnityEvent InvokeOnDeactivation;
    public UnityEvent InvokeOnDeactivationExceptFirst;

    [Header("SET TO STATE")]
    [Space(5)]

    public GameObject[] SetToState = { };
    public GameObject[] SetToInverseState = { };

    public GameObject[] EnableOnActivation = { };
    public GameObject[] DisableOnActivation = { };
    public GameObject[] EnableOnDeactivation = { };
    public GameObject[] DisableOnDeactivation = { };

    /// <summary>
    /// True until the first UpdateObjects pass; for example, Start with On false invokes
    /// InvokeOnDeactivation but not InvokeOnDeactivationExceptFirst.
    /// </summary>
    bool first = true;

    void Start()
    {
        UpdateObjects();
    }

    /// <summary>
    /// Without force, a call while already On returns early, so gates calling Activate every frame
    /// don't re-fire the events; force refreshes anyway.
    /// </summary>
    public void Activate(bool force = false)
    {
        if (PermanentlyTurnOff) return;
        if (On && !force) return;

        On = true;

        // Destroy only takes effect after the current frame's update, so UpdateObjects below still
        // runs and fires the activation events.
        if (DestroyGameObjectWhenTriggered)
            Destroy(gameObject);

        if (DisableWhenTriggered)
            enabled = false;

        UpdateObjects();
    }

    public void Deactivate(bool force = false)
    {
        if (PermanentlyTurnOff) return;
        if (!On && !force) return;

        On = false;

        UpdateObjects();
    }

    /// <summary>
    /// Toggle takes no force flag and flips whatever the current state is, so every call refreshes.
    /// </summary>
    public void Toggle()
    {
        if (PermanentlyTurnOff) return;

        On = !On;

        UpdateObjects();
    }

    public void UpdateObjects()
    {

        if (PermanentlyTurnOff)
            return;

        if (On)
        {
            if (first)
            {
                first = false;
            } else
            {
                InvokeOnActivationExceptFirst?.Invoke();
            }

            InvokeOnActivation?.Invoke();

            foreach (GameObject g in EnableOnActivation)
                g.SetActive(true);

            foreach (GameObject g in DisableOnActivation)
                g.SetActive(false);
        } else
        {
            if (first)
            {
                first = false;
            }
            else
            {
                InvokeOnDeactivationExceptFirst?.Invoke();
            }

            InvokeOnDeactivation?.Invoke();

            foreach (GameObject g in EnableOnDeactivation)
                g.SetActive(true);

            foreach (GameObject g in DisableOnDeactivation)
                g.SetActive(false);
        }

        // These two lists are applied in both branches, so after every refresh they mirror On.
        foreach (GameObject g in SetToState)
            g.SetActive(On);

        foreach (GameObject g in SetToInverseState)
            g.SetActive(!On);

        first = false;
    }
}
