using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays click sounds and music on its two sources; volumes are kept in PlayerPrefs and the object
/// is kept across scenes.
/// </summary>
public class SoundController : MonoBehaviour
{
    public enum SoundType
    {
        Click,
        MainMenu
    }

    [System.Serializable]
    public class Sound
    {
        public SoundType type;
        public AudioClip clip;
    }

    /// <summary>
    /// !_instance is also true for a destroyed instance, so a fresh search follows one.
    /// </summary>
    public static SoundController Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<SoundController>();
            }

            return _instance;
        }
    }

    public List<Sound> sounds;
    public AudioSource soundSource;
    public AudioSource musicSource;

    [HideInInspector]
    public float soundVolume, musicVolume;

    private static SoundController _instance;

    private void Awake()
    {
        // A second copy, made when the menu scene loads again, removes itself.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        // With no saved value the volume is 1. The setters write the value back to PlayerPrefs at
        // once.
        SetSoundVolume(PlayerPrefs.GetFloat("SoundVolume", 1));
        SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume", 1));
    }

    private AudioClip GetClip(SoundType type)
    {
        // Find gives null when no Sound has that type, and reading clip from null then throws
        // NullReferenceException.
        return sounds.Find(s => s.type.Equals(type)).clip;
    }

    public void PlaySound(SoundType type)
    {
        soundSource.PlayOneShot(GetClip(type));
    }

    public void PlayMusic(SoundType type)
    {
        musicSource.clip = GetClip(type);
        musicSource.loop = true;
        musicSource.Play();
    }

    public void SetSoundVolume(float volume)
    {
        soundVolume = volume;
        soundSource.volume = volume;
        PlayerPrefs.SetFloat("SoundVolume", volume);
    }

    public void SetMusicVolume(float volume)
    {
        musicVolume = volume;
        musicSource.volume = volume;
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }

    /// <summary>
    /// Only the click source stops, so the music plays on.
    /// </summary>
    public void ClearSoundList()
    {
        soundSource.Stop();
        soundSource.clip = null;
    }
}
