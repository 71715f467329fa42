/*
 * Pauses music while this volume screen is enabled and fills both sliders from local settings,
 * then on Save writes the slider values back, persists them, and has the effects and music engines
 * reload their volumes.
 */
using UnityEngine;
using QuateVia.files;
using QuateVia.sound;

public class SaveVolumes : MonoBehaviour {
	public SoundVolumeSlider music;
    public SoundVolumeSlider effects;

    void OnEnable()
    {
        QuateVia.sound.MusicEngine.Instance.PauseMusic(true);
        //Load saved volumes from local settings
        LocalSettingsManager settings = LocalSettingsManager.Instance;
        music.volume = settings.MusicVolume;
        effects.volume = settings.EffectsVolume;
    }

    void OnDisable()
    {
        // Music is only resumed when the game has not exited, so it stays paused if the screen
        // closes on exit.
        if (!QuateVia.Game.Exited)
        {
            QuateVia.sound.MusicEngine.Instance.PauseMusic(false);
        }
    }

	public void Save() {

		//Save Sound Volumes
        LocalSettingsManager settings = LocalSettingsManager.Instance;
		settings.MusicVolume = music.volume;
		settings.EffectsVolume = effects.volume;
        settings.SaveChanges();

        QuateVia.sound.SoundEngine.Instance.LoadEffectsVolume();
		QuateVia.sound.MusicEngine.Instance.LoadMusicVolume();
	}
}
