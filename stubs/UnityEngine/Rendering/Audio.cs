// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioListener — nothing is heard. A
// source counts as playing until the clips it was given have run their length (in unscaled time,
// as audio is not slowed by Time.timeScale).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] float playingUntil = -1f;

        public bool isPlaying { get { return Time.unscaledTime < playingUntil; } }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) playingUntil = Math.Max(playingUntil, Time.unscaledTime + clip.length);
        }
    }

    public sealed class AudioListener : Behaviour { }
}
