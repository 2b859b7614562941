/*
 * Fades the footstep volume to MaxVolume when the mover's CurrentSpeed is positive, and to zero
 * when it stops or the game is paused. Each fade runs over TweenTime seconds. playing records the
 * last requested fade so a new fade starts only on a change, and the running fade coroutine is
 * stopped before the next begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Footsteps : MonoBehaviour
{
    public MovementBase moving;
    public AudioSource sound;

    public float MaxVolume = 0.3f;
    public float TweenTime = 0.5f;

    float CurrentVolume;
    float NewVolume;

    Coroutine coroutine;

    bool playing;

    void Update()
    {
        if (moving.CurrentSpeed > 0 && !playing)
        {
            playing = true;
            NewVolume = MaxVolume;

            if (coroutine != null)
                StopCoroutine(coroutine);

            coroutine = StartCoroutine(SetVolume(sound));

        }

        // && binds before ||, so while timeScale is 0 the fade-out restarts every frame whatever
        // the speed.
        if (moving.CurrentSpeed <= 0 && playing || Time.timeScale == 0f)
        {
            playing = false;
            NewVolume = 0;

            if (coroutine != null)
                StopCoroutine(coroutine);

            coroutine = StartCoroutine(SetVolume(sound));
        }
    }

    IEnumerator SetVolume(AudioSource source)
    {
        float time = 0f;

        // Starting from the current volume lets an interrupted fade carry on without a jump.
        CurrentVolume = source.volume;

        while (time < 1)
        {
            yield return new WaitForEndOfFrame();
            // Unscaled time lets the fade finish while paused; TweenTime 0.5 reaches the target
            // after about half a second of real time.
            time += Time.unscaledDeltaTime / TweenTime;
            source.volume = Mathf.Lerp(CurrentVolume, NewVolume, time);
        }

        source.volume = NewVolume;
    }
}
