using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton: later copies destroy themselves on Awake.
/// </summary>
public class FadeToBlack : MonoBehaviour
{
    Image renderer;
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
        // Passing the component still keeps the whole GameObject across scene loads.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        renderer = GetComponent<Image>();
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
        // Death fades start from DeathColor; normal fades keep the current colour.
        renderer.color = DeathColor;
        StartCoroutine(FadeCoroutine(time, inTheMiddle));
    }

    IEnumerator FadeCoroutine(float time, Action inTheMiddle)
    {
        float t = 0;
        // Each step waits time*stepSize seconds and adds stepSize/time, so with time 1 and
        // stepSize 0.02 there are about 51 steps over about one second per half.
        while (t <= 1f)
        {
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, t);
            // Realtime waits keep the fade running while timeScale is 0, such as during dialogue.
            yield return new WaitForSecondsRealtime(time * stepSize);
            t += (stepSize / time);
        }

        renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 1);

        // Runs at full opacity, so a scene load or respawn happens while the screen is covered.
        inTheMiddle();

        t = 1;
        while (t >= 0f)
        {
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, t);
            yield return new WaitForSecondsRealtime(time * stepSize);
            t -= (stepSize / time);
        }

        // Resets to transparent black, clearing DeathColor for the next fade.
        renderer.color = new Color(0, 0, 0, 0);

        // Always resumes time at the end of a fade.
        Time.timeScale = 1;
    }
}
