using System.Collections.Generic;
using QuateVia.ingame;
using QuateVia.levels;
using QuateVia.player;

namespace QuateVia.adaptation
{
    /// <summary>
    /// Turns a level's content into trials and follows the answers. The module gets one from
    /// AdaptationFactory, which calls SetupAdaptation and then SetContent with the level's content
    /// lines; the module calls GetNextTrial until it gives null (or no trials are left),
    /// TrialFinished after each trial, and EndAdaptation at the level's end.
    /// </summary>
    public abstract class AdaptationBase
    {
        public LevelSettings levelSettings;
        public GameLevel level;
        /// <summary>
        /// Trials handed out by GetNextTrial so far.
        /// </summary>
        protected int trialsShown;

        /// <summary>
        /// Most distractors a trial may have; -1 sets no limit.
        /// </summary>
        public int MaxDistractors { get; set; } = -1;

        public abstract void SetupAdaptation();
        public abstract void SetContent(IList<string> content);
        public abstract Trial GetNextTrialInternal();
        public abstract void TrialFinished(TrialResult trialResult, int answerClickedTimes);
        /// <summary>
        /// Trials still to come, or -1 when the adaptation decides the end itself.
        /// </summary>
        public abstract int GetTrialsLeft(bool includePracticeTrials = true);

        public virtual void EndAdaptation()
        {
        }

        public virtual bool IsTrialDifficultySupported()
        {
            return false;
        }

        /// <summary>
        /// The next trial, or null when there is none; the first practiceTrialsInBeginning
        /// trials are marked as practice.
        /// </summary>
        public Trial GetNextTrial()
        {
            Trial trial = GetNextTrialInternal();
            if (trial != null)
            {
                trial.practiceTrial = trialsShown < levelSettings.adaptationSettings.practiceTrialsInBeginning;
                trialsShown++;
            }
            return trial;
        }

        /// <summary>
        /// The case item texts are shown in: the player's letter case where the level lets items
        /// change case, else the case the content gives.
        /// </summary>
        protected ItemCase GetItemCase()
        {
            return levelSettings.itemSettings.allowChangeItemCase ? PlayerHandler.CurrentPlayer.progress.GetLetterCase() : ItemCase.GivenCase;
        }

        /// <summary>
        /// One item per content line; see ParseItems.
        /// </summary>
        protected internal virtual IList<TrialItem> ParseItemList(IList<string> content)
        {
            return ParseItems(content);
        }

        /// <summary>
        /// One group per content line, its items separated by '|', e.g. "*minä | *olen | *koti |
        /// [talo]" is a group of three targets and one other item.
        /// </summary>
        protected List<List<TrialItem>> ParseGroupedSets(IList<string> content)
        {
            List<List<TrialItem>> groups = new List<List<TrialItem>>();
            foreach (string line in content)
            {
                if (line.Trim().Length > 0)
                {
                    groups.Add(ParseItems(line.Split('|')));
                }
            }
            return groups;
        }

        /// <summary>
        /// Each text trimmed is an item and its name, its sounds in the level's sound folder; a
        /// leading '*' marks a target, empty texts are skipped.
        /// </summary>
        private List<TrialItem> ParseItems(IEnumerable<string> texts)
        {
            List<TrialItem> items = new List<TrialItem>();
            foreach (string line in texts)
            {
                string text = line.Trim();
                bool isTarget = text.StartsWith("*");
                if (isTarget)
                {
                    text = text.Substring(1).Trim();
                }
                if (text.Length > 0)
                {
                    items.Add(new TrialItem(text, text) { isTarget = isTarget, SoundFolder = levelSettings.trialSettings.soundFolder });
                }
            }
            return items;
        }
    }
}
