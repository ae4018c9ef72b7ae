// Stand-in for the Unity engine: AudioSource and AudioClip. No sound is made; the source records what it
// was asked to play (isPlaying for its clip, and every one-shot clip in OneShots).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Placeholder clips hold no samples, so their length is 0 seconds.
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip current;

        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public List<AudioClip> OneShots { get; } = new List<AudioClip>();

        // As in the engine, changing the clip stops the one playing.
        public AudioClip clip
        {
            get { return current; }
            set
            {
                if (!ReferenceEquals(value, current)) isPlaying = false;
                current = value;
            }
        }

        public void Play()
        {
            isPlaying = current != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) OneShots.Add(clip);
        }
    }
}
