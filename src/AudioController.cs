using UnityEngine;

/// <summary>
/// 音频控制: background music and sound effects, clips from Resources/Audio.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController Instance { get; private set; }

    AudioSource music;
    AudioSource sound;

    void Awake()
    {
        // Set here: AddComponent runs Awake at once, and GameManager uses Instance right after.
        Instance = this;
        music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
        sound = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Loops the clip as background music.
    /// </summary>
    public void BGMPlay(AudioName audioName, float volume)
    {
        music.clip = Resources.Load<AudioClip>("Audio/" + audioName);
        music.volume = volume;
        music.Play();
    }

    public void BGMPause()
    {
        music.Pause();
    }

    /// <summary>
    /// Plays the clip once, only while the sound setting is on.
    /// </summary>
    public void SoundPlay(AudioName audioName, float volume)
    {
        if (GameManager.Instance.isSound.Value)
        {
            sound.PlayOneShot(Resources.Load<AudioClip>("Audio/" + audioName), volume);
        }
    }
}
