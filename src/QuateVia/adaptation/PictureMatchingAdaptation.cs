/*
 * Runs a picture-matching game in which every trial shows all items with one as the target, until
 * each item has been answered correctly on the first try a set number of times. SetContent parses
 * one item per line and zeroes a counter for each name. GetNextTrialInternal drops the items whose
 * counter has reached correctPerItemNeeded, lets TargetSelector choose the target from the rest,
 * and adds clones of all other items. TrialFinished raises the target's counter only on
 * CorrectOnFirst. Names are cased with the setting that SetupAdaptation reads, so that call must
 * come first for the setting to apply.
 */
using QuateVia.ingame;
using QuateVia.player;
using System.Collections.Generic;

namespace QuateVia.adaptation
{
    public class PictureMatchingAdaptation : AdaptationBase
    {
        public enum AdaptationParams
        {
            [Template(typeof(int))]
            correctPerItemNeeded = 0,
        }

        private TargetSelector targetSelector = new TargetSelector();
        private System.Random rand = new MersenneTwister();

        private TrialItem target;
        protected List<TrialItem> items = new List<TrialItem>();
        /// <summary>
        /// Keyed by item name, so items that share a name also share one counter.
        /// </summary>
        protected Dictionary<string, int> correctCounts = new Dictionary<string, int>();

        protected int correctPerItemNeeded = 3;

        private ItemCase trialItemCase;

        public override Trial GetNextTrialInternal()
        {
            // Works on a copy so that removing finished items leaves the stored list intact. For
            // example, with a needed count of 3 and counts {cat:3, dog:1}, only dog is eligible.
            // Returns null once nothing is left, which ends the level.
            List<TrialItem> itemsWithCorrectsLeft = new List<TrialItem>(items);
            for (int i = itemsWithCorrectsLeft.Count - 1; i >= 0; --i)
            {
                TrialItem item = itemsWithCorrectsLeft[i];
                if (correctCounts[item.name] >= correctPerItemNeeded)
                    itemsWithCorrectsLeft.RemoveAt(i);
            }
            if (itemsWithCorrectsLeft.Count <= 0)
                return null;

            Trial trial = new Trial();

            // Cloned so that the sound and target flags set here never change the stored item.
            this.target = targetSelector.GetTarget(itemsWithCorrectsLeft, rand).Clone();
            this.target.InitItemSound(true);
            this.target.isTarget = true;

            trial.AddItem(this.target);

            // Every other item becomes a distractor, including items that are already finished.
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].name.Equals(this.target.name))
                    continue;
                TrialItem distractor = items[i].Clone();

                trial.AddItem(distractor);
            }
                

            trial.Items.Shuffle();

            return trial;
        }

        /// <summary>
        /// Fixed at the item count times the needed count, for example 4 items × 3 = 12, and it
        /// does not shrink as answers come in.
        /// </summary>
        public override int GetTrialsLeft(bool includePracticeTrials = true)
        {
            return items.Count * correctPerItemNeeded;
        }

        public override void SetContent(IList<string> content)
        {
            correctCounts.Clear();
            items.Clear();

            if (content != null)
            {
                // When content is null, items stays empty and no counters are created.
                items = new List<TrialItem>(ParseItemList(content));
            }
            {
                foreach (TrialItem item in items)
                {
                    correctCounts[item.name] = 0;
                }
            }
        }

        public override void SetupAdaptation()
        {
            correctPerItemNeeded = levelSettings.adaptationSettings.GetAdaptationParam<int>(AdaptationParams.correctPerItemNeeded, correctPerItemNeeded);

            trialItemCase = PlayerHandler.CurrentPlayer.progress.GetLetterCase();
        }

        /// <summary>
        /// target is the one chosen by the latest GetNextTrialInternal call.
        /// </summary>
        public override void TrialFinished(ingame.TrialResult trialResult, int answerClickedTimes)
        {
            if (trialResult == TrialResult.CorrectOnFirst)
            {
                correctCounts[target.name]++;
            }
        }

        protected internal override IList<TrialItem> ParseItemList(IList<string> content)
        {
            if (content == null) return null;

            List<TrialItem> items = new List<TrialItem>(content.Count);

            for (int i = 0; i < content.Count; ++i)
            {
                TrialItem item = ParsePictureMatchingItem(content[i], trialItemCase, levelSettings.trialSettings.soundFolder);
                if (item != null)
                    items.Add(item);
            }

                
            return items;
        }

        /// <summary>
        /// Returns null for blank lines or lines starting with ";" or "//". A name starting with a
        /// quote runs to the closing quote, and otherwise it runs to the first space or tab,
        /// whichever comes first. For example, "\"ice cream\" x" gives "ice cream" and "dog\tx"
        /// gives "dog". Without an end marker, the name runs to the end of the line.
        /// </summary>
        private TrialItem ParsePictureMatchingItem(string s, ItemCase itemCase, string soundFolder)
        {
            s = s.Trim();
            // Ignore comments
            if (s.StartsWith(";") || s.StartsWith("//") || s.Length == 0)
                return null;

            int start = 0;
            int end = -1;
            if (s.StartsWith("\"")) // get string until next "
            {
                start = 1;
                end = s.IndexOf('"', 1);
            }
            else // get string until next space or tab
            {
                end = s.IndexOf(' ');
                int tab = s.IndexOf('\t');
                if (tab >= 0 && (tab < end || end < 0))
                    end = tab;
            }

            if (end < 0)
            {
                end = s.Length;
            }


            string itemName = s.Substring(start, end - start);

            switch (itemCase)
            {
                case ItemCase.GivenCase:
                case ItemCase.IdentifyByCharacter:
                case ItemCase.LowerAndUpperTogether:
                    break;
                case ItemCase.LowerCase:
                    itemName = itemName.ToLower();
                    break;
                case ItemCase.CapitalCase:
                    itemName = itemName.ToUpper();
                    break;
            }

            ingame.PictureMatchingGame.MatchingItemType type = levelSettings.moduleSettings.GetModuleParam<ingame.PictureMatchingGame.MatchingItemType>(ingame.PictureMatchingGame.ModuleParams.ItemType, ingame.PictureMatchingGame.MatchingItemType.TextAndImage);
            string imagePath = null;

            // Text-only items get no image, while the sound path is always set. Both are built
            // from the lowercased name.
            if (type != ingame.PictureMatchingGame.MatchingItemType.Text)
                imagePath = "graphics/picturematching/" + itemName.ToLower();

            string soundPath = "sound/picturematching/" + (itemName.ToLower()); 

            return new TrialItem(itemName, itemName, imagePath) { SoundFolder = soundFolder, presetSoundName = soundPath };
        }

    }
}
