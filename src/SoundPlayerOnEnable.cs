/*
 * Plays the attached AudioSource 0.3 seconds after each enable.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayerOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        GetComponent<AudioSource>().PlayDelayed(0.3f);
    }
}
