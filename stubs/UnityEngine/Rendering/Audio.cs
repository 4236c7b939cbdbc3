// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioListener — nothing is heard. A
// source counts as playing until its clip's length has passed (in unscaled time, as audio is not
// slowed by Time.timeScale), or for as long as it plays a looping clip.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] float playingUntil = -1f;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying { get { return playingUntil == float.PositiveInfinity || Time.unscaledTime < playingUntil; } }

        public void Play()
        {
            if (clip == null) return;
            playingUntil = loop ? float.PositiveInfinity : Time.unscaledTime + clip.length;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && playingUntil != float.PositiveInfinity) playingUntil = Math.Max(playingUntil, Time.unscaledTime + clip.length);
        }

        public void Stop() { playingUntil = -1f; }
    }

    public sealed class AudioListener : Behaviour { }
}
