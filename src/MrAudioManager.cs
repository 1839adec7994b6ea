/*
 * Holds the music and effect sources and their two switches, published through Instance in Awake.
 */
using UnityEngine;

/// <summary>
/// Switches the background music and plays the sound effects.
/// </summary>
public class MrAudioManager : MonoBehaviour
{
    public static MrAudioManager Instance;

    public AudioSource musicSource;
    public AudioSource audioSource;

    private bool isMusic = true;
    public bool IsMusic
    {
        get { return isMusic; }
        set
        {
            isMusic = value;
            // Switching music on unmutes and starts playback; switching it off mutes and stops, so
            // the next Play starts from the beginning.
            musicSource.mute = !value;
            if (value)
            {
                musicSource.Play();
            }
            else
            {
                musicSource.Stop();
            }
        }
    }

    public bool IsAudio = true;

    void Awake()
    {
        Instance = this;
    }

    public void PlayerPlayAudio(string path)
    {
        PlayNorAudioByName(path);
    }

    public void PlayNorAudioByName(string path)
    {
        // Skipped entirely while IsAudio is off; otherwise the clip is loaded by path on every
        // call.
        if (IsAudio)
        {
            audioSource.PlayOneShot(Resources.Load<AudioClip>(path));
        }
    }
}
