using UnityEngine;

/// <summary>
/// Plays the game's sound effects: named ones from the Sound bundle, or a given clip.
/// </summary>
public class SoundManager : MonoBehaviour
{
    AudioSource _source;

    void Awake()
    {
        _source = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(string name)
    {
        AudioClip clip = LoadTools.LoadAudioClip("Sound", name);
        if (clip != null)
            PlaySoundEffect(clip);
    }

    public void PlaySoundEffect(AudioClip clip)
    {
        _source.PlayOneShot(clip);
    }
}
