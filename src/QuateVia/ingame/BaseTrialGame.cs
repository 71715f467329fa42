using System;
using System.Collections;
using System.Collections.Generic;
using QuateVia.adaptation;
using QuateVia.game;
using QuateVia.levels;
using QuateVia.player;
using QuateVia.sound;
using TMPro;
using UnityEngine;

namespace QuateVia.ingame
{
    /// <summary>
    /// Base of the trial mini-games. Plays the level GameHandler hands over (else the game's
    /// GetLevelForTesting level): makes its adaptation, shows the level instructions, then runs
    /// trial after trial (GenerateTrial, the answer judged by the item behaviour, the feedback the
    /// module parameters ask for, TrialFinished to the adaptation) until no trials are left; then
    /// the ending animation, the level's result and the victory sequence, and the next module.
    /// </summary>
    public abstract class BaseTrialGame : GameModule
    {
        public enum BaseModuleParams
        {
            [Template(typeof(QuateVia.ingame.TrialWrongFeedback))]
            TrialWrongFeedback,
            [Template(typeof(QuateVia.ingame.TrialCorrectFeedback))]
            TrialCorrectFeedBack,
            [Template(typeof(float))]
            TrialSkipButtonTime,
            [Template(typeof(bool))]
            RepeatSoundAfterWrong,
            [Template(typeof(bool))]
            ScoreBarIgnoresPracticeTrials,
            [Template(typeof(string))]
            CorrectItemSound,
            [Template(typeof(string))]
            CorrectOnFirstItemSound,
            [Template(typeof(string))]
            WrongItemSound,
        }

        /// <summary>Stars the level summary gives at most.</summary>
        const int MaxStars = 3;
        /// <summary>Seconds the answer's feedback shows before the next trial.</summary>
        const float FeedbackTime = 1.5f;
        /// <summary>Seconds the victory sequence plays before the next module.</summary>
        const float VictoryTime = 5f;

        [Header("BaseTrialGame")]
        [SerializeField] protected internal BaseItemBehaviour itemBehaviour;
        [SerializeField] protected internal BaseTrialBehaviour trialBehaviour;
        [SerializeField] protected TrialItemFactory trialItemFactory;
        [SerializeField] protected GameObject playerAvatar;
        [SerializeField] private TMP_Text trialInstructionText;
        [SerializeField] private UnityEngine.UI.Image templateBackground;
        [SerializeField] private LevelSummary levelSummary;
        [SerializeField] private AudioClip victoryMusic;

        protected AdaptationBase adaptation;
        protected Trial activeTrial;
        /// <summary>Set while the module's own animation runs; the next trial waits for it.</summary>
        protected bool levelAnimPlaying;
        protected GameLevelSettings.BackgroundScenes backgroundScenes;

        private GameLevel level;
        private LevelResultStats result;
        private int trialsPlayed, correctOnFirstTrials, mistakes;
        private int trialMistakes, answerClickedTimes;
        private bool trialAnswered;

        /// <summary>True from GenerateTrial until the trial ends; answers count only then.</summary>
        internal bool TrialRunning { get; private set; }
        internal int TrialMistakes { get { return trialMistakes; } }

        /// <summary>The level for a stand-alone run of the game's scene.</summary>
        public abstract GameLevel GetLevelForTesting();

        protected virtual void Start()
        {
            level = GameHandler.Instance.CurrentLevel;
            if (level == null)
            {
                level = GetLevelForTesting();
                level.settings.SetBaseSettings((IngameModule)Enum.Parse(typeof(IngameModule), GetType().Name));
            }
            adaptation = AdaptationFactory.Create(level);
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>Builds the objects of activeTrial; gives its items in the order shown.</summary>
        protected internal abstract List<TrialItem> GenerateTrial();

        /// <summary>Shows the level's background picture, when the level names one.</summary>
        protected void UseTemplateBackground()
        {
            if (string.IsNullOrEmpty(level.settings.background)) return;
            templateBackground.sprite = Resources.Load<Sprite>(level.settings.background);
            templateBackground.gameObject.SetActive(true);
        }

        /// <summary>After the delay, the level instructions; the first trial starts once they close.</summary>
        protected void PlayLevelInstructionsAndStartTrial(float delay)
        {
            StartCoroutine(InstructionsRoutine(delay));
        }

        IEnumerator InstructionsRoutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            string text = Language.Get("instructions_" + level.settings.moduleSettings.gameModule);
            GameObject menu = MenuManager.Instance.SwitchMenu("LevelInstructions", m =>
            {
                LevelInstructions instructions = m.GetComponent<LevelInstructions>();
                instructions.finishedListener = NextTrial;
                instructions.ShowInstructions(text.Length > 0 ? text : null, null);
            });
            if (menu == null) NextTrial();
        }

        /// <summary>Writes the trial's prompt: its instruction, else the target's text.</summary>
        protected void SetTrialInstruction()
        {
            trialInstructionText.text = activeTrial.TextInstruction ?? activeTrial.firstTarget.PlainText;
        }

        /// <summary>Says the target's sound, when it has one.</summary>
        protected void PlayTrialInstruction()
        {
            string sound = activeTrial.firstTarget.ItemSound;
            if (sound != null) SoundEngine.Instance.Play(Resources.Load<AudioClip>(sound));
        }

        /// <summary>Counts an answer of the trial: a correct one, or a mistake.</summary>
        protected internal void UpdateTrialResult(bool correct)
        {
            if (correct) trialAnswered = true;
            else trialMistakes++;
        }

        /// <summary>
        /// The correct answer's feedback: its sound (the first-try one without mistakes) and, with
        /// TrialCorrectFeedback.ShowCorrect, only the correct item left shown. answerClickedTimes is
        /// what the adaptation is told; position is where the answer was given.
        /// </summary>
        protected internal void CorrectClicked(GameObject gameItem, int answerClickedTimes, bool playSound, Vector3 position)
        {
            this.answerClickedTimes = answerClickedTimes;
            if (playSound) PlayModuleSound(trialMistakes == 0 ? BaseModuleParams.CorrectOnFirstItemSound : BaseModuleParams.CorrectItemSound);
            if (ModuleParam(BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect) == TrialCorrectFeedback.ShowCorrect)
                ShowOnly(gameItem);
        }

        /// <summary>
        /// The wrong answer's feedback, as TrialWrongFeedback asks: the answer disabled and the trial
        /// going on, or the trial ended (showing the correct item with EndShowCorrect).
        /// </summary>
        internal void WrongClicked(GameObject gameItem)
        {
            PlayModuleSound(BaseModuleParams.WrongItemSound);
            TrialWrongFeedback feedback = ModuleParam(BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.EndShowCorrect);
            if (feedback == TrialWrongFeedback.DisableAnswer)
            {
                gameItem.GetComponent<TrialObject>().SetState(TrialItemState.DISABLED);
                return;
            }
            answerClickedTimes = trialMistakes;
            if (feedback == TrialWrongFeedback.EndShowCorrect)
                ShowOnly(trialItemFactory.Items.Find(o => o.Item.isTarget)?.gameObject);
            trialBehaviour.EndTrial();
        }

        /// <summary>Ends the running trial: tells the adaptation, waits for the feedback and the
        /// module's animation, then clears the trial's objects and goes on.</summary>
        internal void FinishTrial()
        {
            if (!TrialRunning) return;
            TrialRunning = false;
            trialsPlayed++;
            mistakes += trialMistakes;
            TrialResult result = !trialAnswered ? TrialResult.Wrong : trialMistakes == 0 ? TrialResult.CorrectOnFirst : TrialResult.CorrectAfterWrong;
            if (result == TrialResult.CorrectOnFirst) correctOnFirstTrials++;
            adaptation.TrialFinished(result, answerClickedTimes);
            StartCoroutine(NextTrialRoutine());
        }

        IEnumerator NextTrialRoutine()
        {
            yield return new WaitForSeconds(FeedbackTime);
            while (levelAnimPlaying) yield return null;
            trialItemFactory.ResetItems();
            NextTrial();
        }

        /// <summary>The adaptation's next trial; when none is left (an adaptation without a count
        /// of its own ends after the level's trialCount), the level's end.</summary>
        void NextTrial()
        {
            int trialsLeft = adaptation.GetTrialsLeft();
            activeTrial = trialsLeft == 0 || trialsLeft < 0 && trialsPlayed >= level.settings.adaptationSettings.trialCount ? null : adaptation.GetNextTrial();
            if (activeTrial == null)
            {
                StartCoroutine(EndLevelRoutine());
                return;
            }
            trialMistakes = 0;
            answerClickedTimes = 0;
            trialAnswered = false;
            TrialRunning = true;
            GenerateTrial();
        }

        IEnumerator EndLevelRoutine()
        {
            adaptation.EndAdaptation();
            yield return StartCoroutine(PlayEndingAnimationRoutine());
            result = MakeResult();
            GameHandler.Instance.LevelFinished(level, result);
            PlayVictorySequence(true);
        }

        /// <summary>The end of the level before the victory: the trial objects go.</summary>
        protected virtual IEnumerator PlayEndingAnimationRoutine()
        {
            trialItemFactory.ResetItems();
            yield return null;
        }

        /// <summary>
        /// The avatar's victory animation, the victory music and the level summary with the
        /// result (when the game's settings show it); then GameHandler's next module.
        /// </summary>
        public virtual void PlayVictorySequence(bool playMusic, Animator avatarAnimator = null, string animationTriggerName = "Dance", bool showLevelSummary = true)
        {
            if (avatarAnimator == null) avatarAnimator = playerAvatar.GetComponentInChildren<Animator>();
            if (avatarAnimator != null) avatarAnimator.SetTrigger(animationTriggerName);
            if (playMusic && victoryMusic != null) MusicEngine.Instance.Play(victoryMusic);
            if (showLevelSummary && GameSettings.rewardSettings.showLevelSummary)
            {
                levelSummary.gameObject.SetActive(true);
                levelSummary.ShowReward(Stars(), MaxStars, result);
            }
            StartCoroutine(NextModuleRoutine());
        }

        IEnumerator NextModuleRoutine()
        {
            yield return new WaitForSeconds(VictoryTime);
            GameHandler.Instance.StartNextModule();
        }

        /// <summary>
        /// The level's result: passed by the level's pass rule, the share of trials correct on the
        /// first try, and the reward coins of a passed level, added to the player's coins; a failed
        /// level gets the reason its pass rule gives.
        /// </summary>
        LevelResultStats MakeResult()
        {
            var stats = new LevelResultStats { correctPercentage = 100f * correctOnFirstTrials / trialsPlayed };
            LevelSettings.PassSettings pass = level.settings.passSettings;
            switch (pass.levelPassType)
            {
                case LevelPassType.MaxMistakes:
                    stats.levelPassed = mistakes <= pass.levelPassParameter;
                    break;
                case LevelPassType.CorrectPercentage:
                    stats.levelPassed = stats.correctPercentage >= pass.levelPassParameter;
                    break;
                default:
                    stats.levelPassed = true;
                    break;
            }
            if (stats.levelPassed)
            {
                switch (level.settings.rewardSettings.rewardType)
                {
                    case Reward.RewardType.ConstantCoins:
                        string amount = level.settings.rewardSettings.rewardParameter;
                        stats.rewardCoins = string.IsNullOrEmpty(amount) ? GameSettings.rewardSettings.constantCoinsRewardAmount : int.Parse(amount);
                        break;
                    case Reward.RewardType.Coins:
                        stats.rewardCoins = Mathf.RoundToInt(correctOnFirstTrials * GameSettings.rewardSettings.rewardCoinMultiplier);
                        break;
                }
                PlayerHandler.CurrentPlayer.progress.ChangeCoinCount(stats.rewardCoins);
            }
            else stats.failReason = Language.Get("level_failReason_" + pass.levelPassType);
            return stats;
        }

        /// <summary>Stars for the result: none for a failed level, else by the percentage.</summary>
        int Stars()
        {
            return result.levelPassed && result.correctPercentage > 0 ? Mathf.Min(MaxStars, Mathf.FloorToInt(result.correctPercentage * MaxStars / 100f + 1e-4f)) : 0;
        }

        /// <summary>Hides the trial's other objects, leaving the given one shown.</summary>
        void ShowOnly(GameObject shown)
        {
            foreach (TrialObject trialObject in trialItemFactory.Items)
                if (trialObject.gameObject != shown) trialObject.SetState(TrialItemState.INACTIVE);
        }

        void PlayModuleSound(BaseModuleParams sound)
        {
            string path = ModuleParam<string>(sound, null);
            if (path != null) SoundEngine.Instance.Play(Resources.Load<AudioClip>(path));
        }

        T ModuleParam<T>(BaseModuleParams key, T defaultValue)
        {
            return level.settings.moduleSettings.GetModuleParam(key, defaultValue);
        }
    }
}
