/*
 * Keeps one persistent instance that gives each configured Sound its own AudioSource and plays
 * sounds by name, either at once or after a delay. Awake creates the sources and copies each
 * Sound's settings onto them through UpdateSounds. SetSfxVolume changes the Sound data and then
 * copies it again. PlayDelayed stores a due time in Unix milliseconds on the Sound and queues it,
 * and Update plays and dequeues every queued sound whose due time has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Audio
{
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager audioManagerInstance;
        public Sound[] Sounds;
        public List<Sound> SoundQueue = new List<Sound>();

        void Awake()
        {
            DontDestroyOnLoad(this);

            if(audioManagerInstance == null)
            {
                audioManagerInstance = this;
            } else
            {
                Destroy(gameObject);
            }

            foreach (Sound s in Sounds)
            {
                s.Source = gameObject.AddComponent<AudioSource>();
            }
            // Source settings are copied only here and on later UpdateSounds calls, so edits to
            // Sound fields take effect only after UpdateSounds runs.
            UpdateSounds();
        }

        public void UpdateSounds()
        {
            foreach (Sound s in Sounds)
            {
                s.Source.clip = s.Clip;
                s.Source.volume = s.Volume;
                s.Source.pitch = s.Pitch;
                s.Source.loop = s.Loop;
            }
        }

        public void SetSfxVolume(float volume)
        {
            // Only sounds of type Sfx change. Each one's Volume is overwritten, so its earlier
            // per-sound level is lost.
            Sound[] sfxSounds = Array.FindAll(Sounds, x => x.Type == SoundType.Sfx);
            foreach (Sound s in sfxSounds)
            {
                s.Volume = volume;
            }
            UpdateSounds();
        }

        void Update()
        {
            // Delay holds an absolute due time, not a duration. PlayDelayed with 200 at time T
            // stores T+200, and the sound plays on the first frame at or after that time. FindAll
            // returns a separate list, so removing from SoundQueue inside the loop is allowed.
            var listOfSoundToPlay = this.SoundQueue.FindAll(x => x.Delay <= DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            if(listOfSoundToPlay != null)
            {
                foreach(var soundToPlay in listOfSoundToPlay)
                {
                    soundToPlay.Source.Play();
                    this.SoundQueue.Remove(soundToPlay);
                }
            }
        }

        public void Play(string name)
        {
            Sound s = Array.Find(Sounds, x => x.Name == name);
            if(s == null)
            {
                Debug.LogWarning($"Did not find sound with the name {name}");
                return;
            }
            // A sound that is already playing is not restarted here, while the delayed path in
            // Update calls Play directly, which restarts it.
            if(!s.Source.isPlaying)
            {
                s.Source.Play();
            }
        }

        public void Stop(string name)
        {
            Sound s = Array.Find(Sounds, x => x.Name == name);
            if (s == null)
            {
                Debug.LogWarning($"Did not find sound with the name {name}");
                return;
            }
            s.Source.Stop();
        }

        public void PlayDelayed(string name, long delay)
        {
            Sound s = Array.Find(Sounds, x => x.Name == name);
            if (s == null)
            {
                Debug.LogWarning($"Did not find sound with the name {name}");
                return;
            }
            s.Delay = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + delay;
            // Delay is a single field on the shared Sound. Queuing the same name twice leaves two
            // entries that both carry the latest due time, so both play in the same frame.
            this.SoundQueue.Add(s);
        }
    }
}
