/*
 * Shows a level's instruction text and plays its instruction sounds with a speaker icon animation.
 * ShowInstructions sets up the text area, then either starts playback through Replay or hides the
 * audio controls. Stop halts the engine's sounds and the icon animation, and hiding the menu stops
 * playback, calls finishedListener and returns to the previous menu. LateUpdate keeps the text
 * arrow level with the starling transform.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using QuateVia.sound;
using QuateVia.ui.menus;
using TMPro;

namespace QuateVia.ingame {
    public class LevelInstructions : BaseMenu {
        [SerializeField]
        private GameObject textArea;

        [SerializeField]
        private RectTransform textArrow;

        [SerializeField]
        private Transform starlingTransform;
        [SerializeField]
        private Vector3 textArrowOffset;

        [SerializeField]
        private TextMeshProUGUI tmpObj;

        [SerializeField]
        private GameObject replayButton;

        [SerializeField]
        private GameObject smallSpeakerIcon;

        private Animator speakerAnimator;
        private BaseSoundEngine soundEngine;

        private static readonly int SoundPlayingID = Animator.StringToHash("SoundPlaying");

        IList<AudioClip> instructionSounds;

        SoundListener playedListener;

        public DefaultDelegate finishedListener;
        
        public void ShowInstructions(string text, IList<AudioClip> instructions)
        {
            // A null text disables this component, which also stops LateUpdate from moving the
            // arrow, and switches the LayoutElement on.
            if(text != null) {
                textArea.SetActive(true);
                tmpObj.text = text;
                enabled = true;
                GetComponent<LayoutElement>().enabled = false;
            }
            else {
                textArea.SetActive(false);
                enabled = false;

                GetComponent<LayoutElement>().enabled = true;
            }

            if(instructions != null && instructions.Count > 0) {
                // The listener given to QueueSounds calls Stop, which also turns off the speaker
                // animation.
                playedListener = (sound) => {
                    Stop();
                };
                this.instructionSounds = instructions;
                this.soundEngine = SoundEngine.Instance;

                replayButton.SetActive(true);
                smallSpeakerIcon.SetActive(true);

                speakerAnimator = smallSpeakerIcon.GetComponent<Animator>();

                Replay();
            }
            else {
                // Clearing these makes Stop and Replay skip both sound and animation, so a later
                // replay press does nothing.
                soundEngine = null;
                speakerAnimator = null;

                replayButton.SetActive(false);
                smallSpeakerIcon.SetActive(false);
            }
        }

        private void Stop()
        {
            if(soundEngine != null) {
                soundEngine.StopAllSounds();
            }

            if(speakerAnimator != null) {
                speakerAnimator.SetBool(SoundPlayingID, false);
            }
        }

        public void Replay()
        {
            // Stopping first clears the engine's sounds before the clips are queued again.
            Stop();

            if(soundEngine != null) {
                soundEngine.QueueSounds(instructionSounds, playedListener);
            }

            if(speakerAnimator != null) {
                speakerAnimator.SetBool(SoundPlayingID, true);
            }
        }

        internal override void OnHideMenu()
        {
            // Once the game has exited, nothing is stopped, no listener runs and the menu stays
            // where it is.
            if(Game.Exited) {
                return; // user was already ejected!
            }

            Stop();
            if(finishedListener != null) {
                finishedListener();
            }
            BackToPreviousMenu();
        }

        void LateUpdate()
        {
            var pos = textArrow.position;

            // y copy
            textArrow.position = new Vector3(pos.x, starlingTransform.position.y) + textArrowOffset; // apply offset
        }
    }
}
