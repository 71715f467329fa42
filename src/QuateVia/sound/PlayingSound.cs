using UnityEngine;

namespace QuateVia.sound
{
    /// <summary>
    /// A clip a sound engine plays; it stops counting as playing once its source is given another
    /// clip.
    /// </summary>
    public class PlayingSound
    {
        internal readonly AudioSource source;
        internal readonly float volume;
        internal bool replaced;

        internal PlayingSound(AudioSource source, float volume)
        {
            this.source = source;
            this.volume = volume;
        }

        public bool isPlaying { get { return !replaced && source && source.isPlaying; } }
    }
}
