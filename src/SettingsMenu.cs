using UnityEngine;
using UnityEngine.Audio;

public class SettingsMenu : MonoBehaviour
{
    public AudioMixer audioMixer;

    // Sets the volume of the music.
    public void SetMusicVolume(float volume)
    {
        // The name must match a parameter exposed on the mixer. The value is passed on unchanged.
        audioMixer.SetFloat("musicVolume", volume);
    }

    // Sets the volume of the sounds.
    public void SetSoundsVolume(float volume)
    {
        audioMixer.SetFloat("soundsVolume", volume);
    }
}
