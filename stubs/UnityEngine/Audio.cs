// Stand-in for Unity's engine: audio clips and sources, timed in frames; each play is listed on the screen.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A sound of a given length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// A clip of lengthSamples samples at frequency samples per second (channels ignored).
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    /// <summary>
    /// Plays its clip: isPlaying holds for the clip's length in frames, until Stop, or always while
    /// looping; each Play is listed on the next screen dump.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private int playFrame;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => playing && clip && (loop || Host.frame - playFrame < clip.length / Time.deltaTime - 0.001f);

        public void Play()
        {
            if (clip && enabled && gameObject.activeInHierarchy)
            {
                playing = true;
                playFrame = Host.frame;
                Host.sounds.Add(clip.name);
            }
        }

        public void Stop() => playing = false;

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            AudioSource audioSource = (AudioSource)source;
            (clip, volume, pitch, loop) = (audioSource.clip, audioSource.volume, audioSource.pitch, audioSource.loop);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// The scripts import UnityEngine.Audio (mixers) but use none of it; this keeps the namespace.
    /// </summary>
    internal static class AudioNamespace
    {
    }
}
