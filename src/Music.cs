/*
 * Plays one audio layer per realm and fades each layer's volume according to realm state. A locked
 * realm plays at DisabledVolume, an unlocked one at EnabledVolume and the active one at
 * ActiveVolume. One instance survives scene loads, and later copies destroy themselves in Awake.
 * Lantern notifications call UpdateVolumes, which computes the targets and restarts one fade
 * coroutine per source.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// The three ranged volumes are set in the inspector. CurrentVolume and NewVolume are the start and
/// end of the fade in progress, written by Music.
/// </summary>
[Serializable]
public class RealmAudioSource
{
    public Realm Realm;
    public AudioSource Audio;
    public float CurrentVolume;
    public float NewVolume;
    [Range(0f,1f)]
    public float DisabledVolume;
    [Range(0f,1f)]
    public float EnabledVolume = 0.3f;
    [Range(0f,1f)]
    public float ActiveVolume = 1f;
}

public class Music : RealmActor
{
    public static Music Instance;
    public RealmAudioSource[] Sources;
    public float TweenTime = 0.5f;
    private Coroutine[] runningCoroutines = Array.Empty<Coroutine>();
    
    public override void RealmChanged(Realm realm)
    {
        UpdateVolumes();
    }

    public override void RealmEnabled(Realm realm)
    {
        UpdateVolumes();
    }

    void Awake()
    {
        // The first instance wins, so music keeps playing across scenes while duplicates in later
        // scenes are removed.
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }

    void Start()
    {
        // An InvalidOperationException here is swallowed so that the initial volumes below are
        // still set.
        try
        {
            DontDestroyOnLoad(gameObject);
        }
        catch (InvalidOperationException)
        {
            
        }

        foreach (RealmAudioSource source in Sources)
        {             
            // Initial volumes are applied at once, without a fade.
            source.Audio.volume = GetNewVolume(source);
        }
    }

    private void UpdateVolumes()
    {
        foreach (RealmAudioSource source in Sources)
        {
            source.NewVolume = GetNewVolume(source);
        }
        StartCoroutines();
    }
    
    private float GetNewVolume(RealmAudioSource source)
    {
        // With no Lantern in the scene, the volume stays at the value recorded when the last fade
        // started.
        if (Lantern.Instance == null)
            return source.CurrentVolume;
        
        // Order matters. For example, with Fire unlocked and Spirit active, the Fire layer gets
        // EnabledVolume (0.3 by default) and Spirit gets ActiveVolume (1). Any locked realm gets
        // DisabledVolume.
        if (!Lantern.Instance.CheckRealmEnabled(source.Realm))
            return source.DisabledVolume;
        if (source.Realm == Lantern.Instance.CurrentRealm)
            return source.ActiveVolume;
        return source.EnabledVolume;
    }

    private IEnumerator SetVolume(RealmAudioSource source)
    {
        float time = 0f;
        source.CurrentVolume = source.Audio.volume;
        while(time < 1f)
        {       
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime / TweenTime;
            // Each step uses the fade's own starting volume, so an interrupted fade resumes
            // smoothly from wherever it stopped.
            source.Audio.volume = Mathf.Lerp(source.CurrentVolume,  source.NewVolume, time);
        }
        source.Audio.volume = source.NewVolume;
    }

    private void StartCoroutines()
    {
        // All earlier fades are stopped before new ones start, so each source has only one
        // coroutine writing its volume.
        foreach (Coroutine coroutine in runningCoroutines)
        {
            StopCoroutine(coroutine);
        }

        runningCoroutines = Sources.Select(s => StartCoroutine(SetVolume(s))).ToArray();
    }
}
