// Stand-in for Unity's AudioSource, AudioListener and AudioClip; not rebuilt, only what the project calls.
// Nothing is heard: a source records its clip and whether it plays; a clip that does not loop ends after its length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        int samples, frequency = 44100;

        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        internal static readonly List<AudioSource> playing = new List<AudioSource>();
        [NonSerialized] float playedTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying => playing.Contains(this);

        public void Play()
        {
            if (clip != null && enableSent)
            {
                playedTime = 0;
                if (!isPlaying)
                {
                    playing.Add(this);
                }
            }
        }

        public void Stop() => playing.Remove(this);

        internal void Tick(float dt)
        {
            playedTime += dt;
            if (destroyed || clip == null || !loop && playedTime >= clip.length)
            {
                Stop();
            }
        }

        internal override void EngineDisable() => Stop();
    }
}
