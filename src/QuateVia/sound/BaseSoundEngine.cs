using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuateVia.sound
{
    /// <summary>
    /// Plays clips on its own audio sources at the engine's volume, alone or queued one after
    /// another.
    /// </summary>
    public abstract class BaseSoundEngine : MonoBehaviour
    {
        protected readonly List<PlayingSound> sounds = new List<PlayingSound>();
        float volume = 1f;
        Coroutine queue;

        public PlayingSound Play(AudioClip clip)
        {
            return Play(clip, 1f);
        }

        /// <summary>Plays the clip at vol times the engine's volume, on a source that is free.</summary>
        public PlayingSound Play(AudioClip clip, float vol)
        {
            int i = sounds.FindIndex(s => !s.isPlaying);
            AudioSource source = i >= 0 ? sounds[i].source : gameObject.AddComponent<AudioSource>();
            var sound = new PlayingSound(source, vol);
            if (i >= 0)
            {
                sounds[i].replaced = true;
                sounds[i] = sound;
            }
            else
            {
                sounds.Add(sound);
            }
            source.loop = false;
            source.clip = clip;
            source.volume = vol * volume;
            source.Play();
            return sound;
        }

        /// <summary>Plays the clips one after another (replacing an earlier queue), then calls the
        /// listener once with the last.</summary>
        public void QueueSounds(IList<AudioClip> clips, SoundListener listener)
        {
            if (queue != null) StopCoroutine(queue);
            queue = StartCoroutine(PlayQueue(clips, listener));
        }

        IEnumerator PlayQueue(IList<AudioClip> clips, SoundListener listener)
        {
            PlayingSound sound = null;
            foreach (AudioClip clip in clips)
            {
                sound = Play(clip);
                while (sound.isPlaying) yield return null;
            }
            queue = null;
            if (listener != null) listener(sound);
        }

        /// <summary>Stops every sound and the queue, whose listener is then not called.</summary>
        public void StopAllSounds()
        {
            if (queue != null)
            {
                StopCoroutine(queue);
                queue = null;
            }
            foreach (PlayingSound sound in sounds) sound.source.Stop();
        }

        /// <summary>Sets the engine's volume, also for the sounds playing.</summary>
        protected void SetVolume(float value)
        {
            volume = value;
            foreach (PlayingSound sound in sounds) sound.source.volume = sound.volume * value;
        }
    }
}
