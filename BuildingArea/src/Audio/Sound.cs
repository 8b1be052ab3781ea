/*
 * Inspector-editable settings for one named audio clip. AudioManager creates the Source and copies
 * these values onto it, and it uses Delay as the absolute due time in Unix milliseconds for
 * delayed playback.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Audio
{
    [Serializable]
    public class Sound
    {
        public string Name;
        public AudioClip Clip;
        [Range(0f, 1f)]
        public float Volume = 1f;
        [Range(.1f, 3f)]
        public float Pitch = 1f;
        public bool Loop;
        public SoundType Type;

        [HideInInspector]
        public AudioSource Source;
        [HideInInspector]
        public long Delay;
    }
}
