/*
 * Plays the attached AudioSource, either immediately or after a delay.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    public float soundDelay;

    // Play the sound, delayed if a delay is set
    public void PlaySound()
    {
        AudioSource audio = GetComponent<AudioSource>();
        // A delay of zero plays at once.
        if (soundDelay == 0f)
        {
            audio.Play();
        }
        else
        {
            audio.PlayDelayed(soundDelay);
        }
    }

    /// <summary>
    /// Uses a fixed 0.5 second delay and ignores soundDelay.
    /// </summary>
    public void PlaySoundDelayed()
    {
        GetComponent<AudioSource>().PlayDelayed(0.5f);
    }
}
