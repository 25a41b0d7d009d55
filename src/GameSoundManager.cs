using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// Background music loops on one source, a new name replacing the one playing; effects play
/// one-shot on a second source. Clips load by name from Resources, e.g. "Sounds/main".
/// </summary>
public class GameSoundManager : Singleton<GameSoundManager>
{
    public const string SoundFilePath = "Sounds/";

    private AudioSource m_bgSource;
    private AudioSource m_effectSource;

    protected virtual void Awake()
    {
        m_bgSource = gameObject.AddComponent<AudioSource>();
        m_bgSource.loop = true;
        m_effectSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBg(string name)
    {
        var clip = LoadClip(name);
        if (clip == null || clip == m_bgSource.clip)
            return;

        m_bgSource.clip = clip;
        m_bgSource.Play();
    }

    public void PlayEffect(string name)
    {
        var clip = LoadClip(name);
        if (clip != null)
            m_effectSource.PlayOneShot(clip);
    }

    AudioClip LoadClip(string name)
    {
        var clip = Resources.Load<AudioClip>(SoundFilePath + name);
        if (clip == null)
        {
            Debug.LogError("sound is null: " + name);
        }
        return clip;
    }
}
