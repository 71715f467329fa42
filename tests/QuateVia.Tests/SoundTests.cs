/*
 * Drives the sound and instruction components through the test host: it builds them, advances
 * frames or seconds of game time, and then checks audio sources, animator flags and whether
 * objects were destroyed. Clip makes silent mono clips of a chosen length, so the time at which a
 * playback ends is known. Playing reports the one clip that is audible on the sound engine, or
 * null. The tests set state on shared singletons (local settings, sound engine, menu manager) and
 * then step time, so each assertion depends on the exact sequence of Host.Frame and Host.Run calls
 * before it.
 */
using System.Linq;
using System.Reflection;
using QuateVia.files;
using QuateVia.GUI;
using QuateVia.ingame;
using QuateVia.sound;
using QuateVia.ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static QuateVia.Start.SceneTable;

namespace QuateVia.Tests
{
    public class SoundTests : EngineTest
    {
        /// <summary>
        /// Length in samples is seconds times the 44100 Hz rate, so 0.5 seconds gives 22050 samples
        /// on one channel, not streamed.
        /// </summary>
        internal static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        }

        /// <summary>
        /// SingleOrDefault returns null when no source plays and throws if two play at once, so
        /// every call also asserts that at most one clip is audible.
        /// </summary>
        static string Playing()
        {
            return SoundEngine.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).SingleOrDefault();
        }

        [Fact]
        public void SaveVolumesPausesTheMusicShowsAndStoresTheVolumesAndResumes()
        {
            // Volumes are saved before the music engine is built, and the engine's source then
            // starts at the stored 0.3.
            LocalSettingsManager.Instance.MusicVolume = 0.3f;
            LocalSettingsManager.Instance.EffectsVolume = 0.6f;
            LocalSettingsManager.Instance.SaveChanges();
            MusicEngine music = Host.Build<MusicEngine>(configure: m => m.music = Clip("theme", 60));
            Host.Frame();
            AudioSource musicSource = music.GetComponent<AudioSource>();
            Assert.True(musicSource.isPlaying);
            Assert.Equal(0.3f, musicSource.volume, 3);
            SoundEngine.Instance.Play(Clip("pop", 10), 0.5f);
            AudioSource effectSource = SoundEngine.Instance.GetComponent<AudioSource>();
            // The effect source gets the effects volume times the volume passed to Play: 0.6 × 0.5
            // = 0.3.
            Assert.Equal(0.3f, effectSource.volume, 3);

            // One second of playback runs before the screen opens, so the resume check below can
            // see that the music kept its place.
            Host.Run(1);
            SaveVolumes screen = Host.Build<SaveVolumes>();
            Host.Run(1);
            // Opening the screen pauses the music, and its two sliders start at the stored
            // volumes.
            Assert.False(musicSource.isPlaying);
            Assert.Equal(0.3f, screen.music.volume, 3);
            Assert.Equal(0.6f, screen.effects.volume, 3);

            screen.music.volume = 0.8f;
            screen.effects.volume = 0.1f;
            // Save applies the new values at once: the music source takes 0.8 directly, and the
            // effect source takes 0.1 × 0.5 = 0.05.
            screen.Save();
            Assert.Equal(0.8f, musicSource.volume, 3);
            Assert.Equal(0.05f, effectSource.volume, 3);
            // The settings file stores one key and value per line, separated by a tab.
            Assert.Contains("EffectsVolume\t0.1", System.IO.File.ReadAllText(System.IO.Path.Combine(dataPath, "playerprefs.txt")));

            // Hiding the screen resumes the music about one second in, where it paused, not from
            // the start.
            screen.gameObject.SetActive(false);
            Assert.True(musicSource.isPlaying);
            Assert.Equal(1, musicSource.time, 1);
        }

        [Fact]
        public void LevelInstructionsShowTextSoundOrBothReplayAndCloseBack()
        {
            var menu = MenuManager.Instance.SwitchMenu("LevelInstructions").GetComponent<LevelInstructions>();
            // The menu comes from SwitchMenu, and InstructionsTest is wired to it with two clips:
            // "first" lasting 1 s and "second" lasting 0.5 s.
            var test = Host.Build<InstructionsTest>(configure: t => { t.levelInstructions = menu; t.testSounds = new[] { Clip("first", 1), Clip("second", 0.5f) }; });
            GameObject textArea = Get<GameObject>(menu, "textArea"), replay = Get<GameObject>(menu, "replayButton");
            Animator speaker = Get<GameObject>(menu, "smallSpeakerIcon").GetComponent<Animator>();
            LayoutElement layout = menu.GetComponent<LayoutElement>();
            // InstructionsTest's modes are non-public instance methods, so they are invoked by
            // name through reflection with no arguments.
            void Call(string method) => typeof(InstructionsTest).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(test, null);

            // Text mode shows the text area, keeps the menu component on and the layout element
            // off, hides replay, and plays nothing.
            Call("TestText");
            Assert.True(textArea.activeSelf && menu.enabled && !layout.enabled && !replay.activeSelf);
            Assert.Equal("Testing text!", Get<TextMeshProUGUI>(menu, "tmpObj").text);
            Assert.Null(Playing());

            // Sound mode plays the clips in order: after 1.1 s the 1 s "first" has ended and
            // "second" plays. After another 0.5 s nothing plays and the speaker's SoundPlaying
            // flag is cleared.
            Call("TestSound");
            Assert.True(!textArea.activeSelf && !menu.enabled && layout.enabled && replay.activeSelf);
            Assert.Equal("first", Playing());
            Assert.True(speaker.GetBool("SoundPlaying"));
            Host.Run(1.1f);
            Assert.Equal("second", Playing());
            Assert.True(speaker.GetBool("SoundPlaying"));
            Host.Run(0.5f);
            Assert.Null(Playing());
            Assert.False(speaker.GetBool("SoundPlaying"));

            // Both mode shows the text and the replay button together.
            Call("TestBoth");
            Assert.True(textArea.activeSelf && replay.activeSelf);
            Assert.StartsWith("Climb the correct ladder.", Get<TextMeshProUGUI>(menu, "tmpObj").text);
            Host.Run(0.5f);
            // Replay restarts from the first clip, so 0.8 s later playback is still inside the 1 s
            // "first".
            menu.Replay();
            Host.Run(0.8f);
            Assert.Equal("first", Playing());

            int finished = 0;
            menu.finishedListener = () => finished++;
            // Going back calls finishedListener exactly once after a frame, stops the sound,
            // leaves the menus and destroys the menu object, which Unity's overloaded equality
            // reports as null.
            menu.BackToPreviousMenu();
            Host.Frame();
            Assert.Equal(1, finished);
            Assert.Null(Playing());
            Assert.False(speaker.GetBool("SoundPlaying"));
            Assert.False(MenuManager.Instance.InMenus());
            Assert.True(menu == null);
        }

        [Fact]
        public void InstructionsBubbleClosesOnATapOutsideOnceAndWaitsForItsNextButton()
        {
            int closed = 0;
            // With nextButton cleared, one press and release closes and destroys the bubble within
            // frames. A later outside click leaves the listener count at 1, so the listener does
            // not fire twice.
            var bubble = Host.Build<InstructionsBubble>(configure: b => { b.listener = () => closed++; Set(b, "nextButton", null); });
            Host.Frame();
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMouseButton(0, false);
            Host.Frame();
            Assert.True(bubble == null);
            GUIHandler.ClickedOutsideModal();
            Assert.Equal(1, closed);

            closed = 0;
            var withButton = Host.Build<InstructionsBubble>(configure: b => b.listener = () => closed++);
            // While ShowButton is false, a tap and an outside click leave the bubble open and the
            // listener uncalled.
            withButton.text = "Next!";
            withButton.ShowButton = false;
            Host.Frame();
            Input.SetMouseButton(0, true);
            Host.Frame();
            GUIHandler.ClickedOutsideModal();
            Assert.True(withButton != null);
            Assert.Equal(0, closed);
            // Once the button is shown, the next outside click closes the bubble, which is gone
            // after one frame.
            withButton.ShowButton = true;
            GUIHandler.ClickedOutsideModal();
            Host.Frame();
            Assert.True(withButton == null);
            Assert.Equal(1, closed);
        }
    }
}
