using UnityEngine;

/// <summary>
/// 声音管理：背景音乐开关和音效播放。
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
        if (IsAudio)
        {
            audioSource.PlayOneShot(Resources.Load<AudioClip>(path));
        }
    }
}
