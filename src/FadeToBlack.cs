/*
 * A screen fade that persists across scenes, kept as one instance in current; later copies destroy
 * themselves in Awake. Each fade raises the Image alpha from 0 to 1 and runs the callback while
 * the screen is covered. It then lowers the alpha to 0 and sets Time.timeScale to 1. Steps wait in
 * unscaled real time, so fades run while the game is paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeToBlack : MonoBehaviour
{
    Image image;
    public float stepSize = 0.02f;
    public Color DeathColor;

    public static FadeToBlack current;

    void Awake()
    {
        if (current != null && current != this)
        {
            Destroy(gameObject);
            return;
        }

        current = this;
        // Keeps the object across scene loads, so FadeToLevel's coroutine survives the LoadScene
        // it triggers.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        image = GetComponent<Image>();
    }

    public void Fade(float time = 1)
    {
        Fade(time, () => { });
    }

    public void FadeToLevel(string levelName)
    {
        Fade(1, () => SceneManager.LoadScene(levelName));
    }

    public void Fade(float time, Action inTheMiddle)
    {
        StartCoroutine(FadeCoroutine(time, inTheMiddle));
    }

    public void FadeDeath(Action inTheMiddle, float time = 1)
    {
        image.color = DeathColor;
        StartCoroutine(FadeCoroutine(time, inTheMiddle));
    }

    IEnumerator FadeCoroutine(float time, Action inTheMiddle)
    {
        float t = 0;
        // Each step waits time*stepSize seconds and adds stepSize/time to t; for example, time 1
        // and stepSize 0.02 give about 50 steps of 0.02 s, roughly one second per half.
        while (t <= 1f)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, t);
            yield return new WaitForSecondsRealtime(time * stepSize);
            t += (stepSize / time);
        }

        // The last loop step can leave the alpha just under 1, so it is set to full here.
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1);

        inTheMiddle();

        t = 1;
        while (t >= 0f)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, t);
            yield return new WaitForSecondsRealtime(time * stepSize);
            t -= (stepSize / time);
        }

        // Resetting to transparent black keeps a DeathColor set by FadeDeath from carrying into
        // the next plain fade.
        image.color = new Color(0, 0, 0, 0);

        Time.timeScale = 1;
    }
}
