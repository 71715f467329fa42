using QuateVia.files;
using UnityEngine;

namespace QuateVia.sound
{
    /// <summary>
    /// The game's sound effects, at the effects volume of the local settings; made when no scene
    /// holds one.
    /// </summary>
    public class SoundEngine : BaseSoundEngine
    {
        static SoundEngine instance;

        public AudioClip clickEffect;

        public static SoundEngine Instance
        {
            get
            {
                if (!instance) new GameObject("SoundEngine").AddComponent<SoundEngine>();
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            LoadEffectsVolume();
        }

        public void PlayClickEffect()
        {
            Play(clickEffect);
        }

        public void LoadEffectsVolume()
        {
            SetVolume(LocalSettingsManager.Instance.EffectsVolume);
        }
    }
}
