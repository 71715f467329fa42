using QuateVia.files;
using UnityEngine;

namespace QuateVia.sound
{
    /// <summary>
    /// The background music, looped at the music volume of the local settings; made when no scene
    /// holds one.
    /// </summary>
    public class MusicEngine : BaseSoundEngine
    {
        static MusicEngine instance;

        public AudioClip music;

        public static MusicEngine Instance
        {
            get
            {
                if (!instance) new GameObject("MusicEngine").AddComponent<MusicEngine>();
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            LoadMusicVolume();
        }

        void Start()
        {
            if (music != null) Play(music).source.loop = true;
        }

        /// <summary>Pauses the music, or goes on from where it was paused.</summary>
        public void PauseMusic(bool pause)
        {
            foreach (PlayingSound sound in sounds)
            {
                if (pause) sound.source.Pause();
                else sound.source.UnPause();
            }
        }

        public void LoadMusicVolume()
        {
            SetVolume(LocalSettingsManager.Instance.MusicVolume);
        }
    }
}
