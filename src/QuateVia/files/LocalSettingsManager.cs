using UnityEngine;

namespace QuateVia.files
{
    /// <summary>
    /// This device's own settings, kept between runs in PlayerPrefs: the music and effects volumes.
    /// SaveChanges writes them out.
    /// </summary>
    public class LocalSettingsManager
    {
        const string MusicVolumeKey = "MusicVolume";
        const string EffectsVolumeKey = "EffectsVolume";

        public static LocalSettingsManager Instance { get; } = new LocalSettingsManager();

        public float MusicVolume
        {
            get { return PlayerPrefs.GetFloat(MusicVolumeKey, 1f); }
            set { PlayerPrefs.SetFloat(MusicVolumeKey, value); }
        }

        public float EffectsVolume
        {
            get { return PlayerPrefs.GetFloat(EffectsVolumeKey, 1f); }
            set { PlayerPrefs.SetFloat(EffectsVolumeKey, value); }
        }

        public void SaveChanges()
        {
            PlayerPrefs.Save();
        }
    }
}
