/*
 * Builds a game in which each trial asks the player to place an item onto a background that a
 * written hint points to. SetContent reads "key=filename" content lines and loads the items file
 * before the backgrounds file. CreateTrials then reserves backgrounds that have hint lines and
 * creates one trial per item taken from the shuffled item pool. GetNextTrialInternal hands those
 * trials out in order, picks a background for each, and fills in a hint whose category token
 * matches the item's category. CreateTrials sizes everything from trialsLeft, which stays -1,
 * giving no trials, until SetupAdaptation has run.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using QuateVia.ingame;
using QuateVia.player;
using System.Linq;

namespace QuateVia.adaptation
{
    public class PictureLocationGameAdaptation : AdaptationBase
    {
        /// <summary>
        /// A place read from the backgrounds file. hintLines are raw instruction templates holding
        /// a CATEGORY_ token, distractors are phrases appended to the instruction, and itemOnSlot
        /// is the item placed here, kept in step by LocationItem.CurrentlyOnBackground.
        /// </summary>
        public class LocationBackground
        {
            public string name;
            public List<string> distractors = new List<string>();
            public List<string> hintLines = new List<string>();
            /// <summary>
            /// Backgrounds with this flag set are passed over when GetNextTrialInternal picks a
            /// target background.
            /// </summary>
            internal bool usedUp;
            internal List<string> pictures = new List<string>();
            /// <summary>
            /// Null means the slot is empty, and GetNextTrialInternal prefers an empty slot.
            /// </summary>
            public LocationItem itemOnSlot;

            public LocationBackground(string name)
            {
                this.name = name;
            }
        }

        /// <summary>
        /// An item read from the items file. category holds the whole CATEGORY_ line it was listed
        /// under, and hint tokens are compared against that exact string.
        /// </summary>
        public class LocationItem
        {
            public List<string> distractors = new List<string>();
            public string name;
            public string category;
            internal List<string> pictures = new List<string>();
            private LocationBackground currentlyOnBackground;

            public LocationBackground CurrentlyOnBackground {
                get
                {
                    return currentlyOnBackground;
                }

                // Keeps the link two-way: the old background's slot is cleared before the new one
                // is linked, so no background goes on pointing at an item that has moved away.
                set
                {
                    if (currentlyOnBackground != null)
                    {
                        currentlyOnBackground.itemOnSlot = null;
                    }
                    currentlyOnBackground = value;
                    currentlyOnBackground.itemOnSlot = this;
                }
            }

            public LocationItem(string name)
            {
                this.name = name;
            }
        }

        public enum AdaptationParams
        {
            [Template(typeof(string))]
            indexName,
            [Template(typeof(bool))]
            ContinueOnWrong,
            [Template(typeof(bool))]
            DemosEnabled,
            [Template(typeof(int))]
            maxDistractors
        }

        public class WordAdaptationWord
        {
            public string target;
            public string[] distractors;
        }

        private IList<WordAdaptationWord> content;
        public ItemCase letterCaseSetting;
        private int index;
        private Trial trial;
        private bool continueOnWrong;
        private bool DemosEnabled;
        private float WordCorrectAnswerPercentage;
        private int shownDemosOnThisLevel;
        private int trialIndex;
        private int trialsLeft = -1;
        private string indexName = "default";
        /// <summary>
        /// Keyed by the length of the target's PlainText, each value is the distractor count
        /// reached for words of that length. A missing key starts from defaultDistractorCount.
        /// </summary>
        Dictionary<int, int> distractorCount = new Dictionary<int, int>();
        public int defaultDistractorCount = 2;
        private LocationBackground start;
        private LocationBackground end;
        private Dictionary<string, LocationItemCategory> categories = new Dictionary<string, LocationItemCategory>();
        private List<LocationBackground> backgrounds = new List<LocationBackground>();
        private List<LocationItem> availableItems= new List<LocationItem>();
        /// <summary>
        /// Created by CreateTrials, so these two lists are null until SetContent has run.
        /// </summary>
        private List<LocationItem> usedItems;
        private List<LocationBackground> usedBackgrounds;
        private List<Trial> trials = new List<Trial>();

        /// <summary>
        /// Returns null once every trial from CreateTrials has been handed out. The item is found
        /// by name in availableItems.
        /// </summary>
        public override Trial GetNextTrialInternal()
        {
            if (trialIndex >= trials.Count)
            {
                return null;
            }



            trial = trials[trialIndex];
            trialIndex++;

            string targetItemName = trial.firstTarget.name;

            LocationItem targetItem = null;
            foreach (LocationItem item in availableItems)
            {
                if (item.name == targetItemName)
                {
                    targetItem = item;
                    break;
                }
            }

            


            // The loop keeps the last eligible background as a fallback but stops at the first
            // empty one. For example, shuffled [A occupied, B holding this item, C occupied, D
            // empty]: A and then C are taken, B is skipped, D is taken and the loop breaks. With
            // no empty slot, the last occupied candidate is used.
            usedBackgrounds.Shuffle();
            LocationBackground targetBackground  = null;
            foreach (LocationBackground background in usedBackgrounds)
            {
                if (background.usedUp)
                {
                    continue;
                }

                if (background.name == targetItem.CurrentlyOnBackground.name)
                {
                    continue;
                }

                targetBackground = background;

                if (background.itemOnSlot == null)
                {
                    // Found empty slot
                    break;
                }
            }



            if (targetBackground != null)
            {
                // Shuffled so that, when several hints match the item's category, a random one is
                // used.
                targetBackground.hintLines.Shuffle();
                foreach (string hint in targetBackground.hintLines)
                {
                    // The token runs from "CATEGORY_" up to the first character that is not a
                    // letter or digit. For example, "put it by CATEGORY_FRUIT." yields
                    // "CATEGORY_FRUIT", cut at the period.
                    int categoryStart = hint.IndexOf("CATEGORY_");

                    // Read until non-identifier character
                    int categoryEnd = hint.Length;
                    for (int i = categoryStart + 10; i < hint.Length; i++)
                    {
                        if (!Char.IsLetterOrDigit(hint[i]))
                        {
                            categoryEnd = i;
                            break;
                        }
                    }

                    string targetCategory = hint.Substring(categoryStart, categoryEnd-categoryStart);
                    Debug.Log(targetCategory + " " + targetItem.category);
                    // A hint whose token differs from the item's category is skipped. If no hint
                    // matches, the loop falls through to the error below.
                    if (targetItem.category == targetCategory)
                    {
                        // Replace targetCateogory name with real name

                        string concreteText = hint.Replace(targetCategory, targetItem.name);

                        // Uppercase first character
                        concreteText = Char.ToUpperInvariant(concreteText[0]) + concreteText.Substring(1);

                        // Append distractor
                        concreteText = concreteText + " " + targetBackground.distractors[UnityEngine.Random.Range(0, targetBackground.distractors.Count)];

                        // The instruction is the hint with its token replaced by the item name and
                        // its first character uppercased. One of the background's distractors,
                        // picked with the int Random.Range whose upper bound is exclusive, is
                        // appended after a space.
                        trial.TextInstruction = concreteText;

                        // The background is added as a second target, using its name as both text
                        // and identifier, next to the item target that CreateTrials put in the
                        // trial.
                        TrialItem targetTrialItem = new TrialItem(targetBackground.name, targetBackground.name);
                        targetTrialItem.isTarget = true;
                        trial.AddItem(targetTrialItem);


                        Debug.Log(concreteText);
                        return trial;
                    }
                }
            }

            // Reached when no eligible background exists or none of its hints match the category.
            // The caller then gets null, the same as at the end of the trials.
            Debug.LogError("Couldn't find a suitable place to locate " + targetItemName);
            return null;


        }


        /// <summary>
        /// Returns the same list instance that GetNextTrialInternal shuffles in place.
        /// </summary>
        internal List<LocationBackground> GetBackgrounds()
        {
            return usedBackgrounds;
        }

        internal List<LocationItem> GetLocationItems()
        {
            return usedItems;
        }

        /// <summary>
        /// Stays -1 until SetupAdaptation copies the trial count from the level settings.
        /// </summary>
        public override int GetTrialsLeft(bool includePracticeTrials = true)
        {
            return trialsLeft;
        }

        public override void SetupAdaptation()
        {
            trialsLeft = levelSettings.adaptationSettings.trialCount;
        }

        public override void EndAdaptation()
        {

        }

        /// <summary>
        /// Relies on the trial field set by the latest GetNextTrialInternal call. Canceled trials
        /// change nothing. Otherwise the count for the target's length moves by one. For example,
        /// an unseen length of 5 starts at 2, becomes 3 (capped at MaxDistractors) on
        /// CorrectOnFirst and 1 on any other result, never going below 1.
        /// </summary>
        public override void TrialFinished(TrialResult trialResult, int answerClickedTimes)
        {

            if (trialResult == TrialResult.Canceled)
            {
                return; //trial was canceled, do not affect anything
            }
            
            int distrCount;
            if (!distractorCount.TryGetValue(trial.firstTarget.PlainText.Length, out distrCount))
            {
                distrCount = defaultDistractorCount;
            }
            if (trialResult == TrialResult.CorrectOnFirst)
            {
                distrCount += 1;
                if (distrCount > MaxDistractors) distrCount = MaxDistractors;
            }
            else
            {
                distrCount -= 1;
                if (distrCount < 1) distrCount = 1;
            }
            distractorCount[trial.firstTarget.PlainText.Length] = distrCount;
            

            //Advance only if on first try
            if (trialResult == TrialResult.CorrectOnFirst || continueOnWrong)
            {
                // The index is stored in a shared player progress dictionary under indexName, and
                // the dictionary is created if the player has none yet.
                index++;
                Dictionary<string, int> indexes = PlayerHandler.CurrentPlayer.progress.GetSetting<Dictionary<string, int>>(ProgressID.EkapeliAlkuWordAdaptationIndex);
                if (indexes == null)
                {
                    indexes = new Dictionary<string, int>();
                }
                indexes[indexName] = index;
                PlayerHandler.CurrentPlayer.progress.SetSetting(ProgressID.EkapeliAlkuWordAdaptationIndex, indexes, DataChangeImportance.Normal);
            }

            // The count only ever falls while it is positive. With
            // CountOnlyCorrectTrialsForLevelEnding set, only first-try correct answers bring the
            // level closer to its end.
            if (trialsLeft > 0)
            {
                if (levelSettings.adaptationSettings.CountOnlyCorrectTrialsForLevelEnding)
                {
                    if (trialResult == TrialResult.CorrectOnFirst)
                    {
                        trialsLeft--;
                    }
                }
                else
                {
                    trialsLeft--;
                }
            }
        }

        /// <summary>
        /// Two passes make items load before backgrounds whatever order the lines come in. For
        /// example, "backgrounds=b" followed by "items=a" still loads a first. Lines with any other
        /// key are ignored.
        /// </summary>
        public override void SetContent(IList<string> contentIn)
        {

            content = new WordAdaptationWord[contentIn.Count];
            for (int i = 0; i < contentIn.Count; i++)
            {
                string[] keyAndValue = contentIn[i].Split('=');
                if (keyAndValue[0].Equals("items"))
                {
                    LoadItems(keyAndValue[1]);
                }
            }

            for (int i = 0; i < contentIn.Count; i++)
            {
                string[] keyAndValue = contentIn[i].Split('=');
                if (keyAndValue[0].Equals("backgrounds"))
                {
                    LoadBackgrounds(keyAndValue[1]);
                }
            }

            CreateTrials();
        }




        /// <summary>
        /// Returns the first background after the shuffle that is not yet in usedBackgrounds. It is
        /// recorded there only when it has hint lines, so a background without hints can be
        /// returned again later. Returns null with an error once all are used.
        /// </summary>
        internal LocationBackground getRandomBackground()
        {
            
            backgrounds.Shuffle();
            foreach (LocationBackground background in backgrounds)
            {
                if (!usedBackgrounds.Contains(background))
                {
                    if (background.hintLines.Count > 0)
                    {
                        usedBackgrounds.Add(background);
                    }
                    return background;
                }
            }

            Debug.LogError("Out of backgrounds");
            return null;
        }

        /// <summary>
        /// Reserves trialsLeft+1 hinted backgrounds by scanning the shuffled list forward, so there
        /// is always one more background than trials. For example, trialsLeft 3 gives 4 backgrounds
        /// and 3 trials. If the scan runs out, current keeps the last background examined, or null
        /// when none remain, and that is added as it is.
        /// </summary>
        private void CreateTrials()
        {
            Debug.Log(start.hintLines[UnityEngine.Random.Range(0, start.hintLines.Count)]);


            backgrounds.Shuffle();
            availableItems.Shuffle();

            usedItems = new List<LocationItem>();
            usedBackgrounds = new List<LocationBackground>();
            int backgroundStart = 0;
            for (int i = 0; i < trialsLeft + 1; i++)
            {
                LocationBackground current = null;
                for (int j = backgroundStart; j < backgrounds.Count; j++)
                {
                    current = backgrounds[j];
                    if (current.hintLines.Count > 0)
                    {
                        backgroundStart = j + 1;
                        break;
                    }
                }
                usedBackgrounds.Add(current);
            }

            // The first trialsLeft items of the shuffled pool become targets, so the items file
            // needs at least that many items.
            for (int i = 0; i < trialsLeft; i++)
            {
                usedItems.Add(availableItems[i]);
                Trial trial = new Trial();
                TrialItem trialItem = new TrialItem(availableItems[i].name, availableItems[i].name);
                trialItem.isTarget = true;
                trial.AddItem(trialItem);
                trials.Add(trial);
            }

            Debug.Log(end.hintLines[UnityEngine.Random.Range(0, end.hintLines.Count)]);
        }

        /// <summary>
        /// Blank lines and lines starting with '#' are ignored. A "CATEGORY_..." line opens a
        /// category, a "-name" line adds an item to it, and "P:" and "D:" lines add a picture or a
        /// distractor to the latest item. Item lines need a category before them, and P:/D: lines
        /// need an item before them.
        /// </summary>
        private void LoadItems(string filename)
        {
            LocationItem current = null;
            LocationItemCategory currentCat = null;
            string currentCatName = null;
            string text = QuateVia.ResourceList.Instance.GetText(filename);
            using (TextReader sr = new StringReader(text))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    if (line.StartsWith("CATEGORY_"))
                    {
                        currentCat = new LocationItemCategory(line);
                        currentCatName = line;
                        categories[line] = currentCat;
                    }
                    else if (line.StartsWith("-"))
                    {
                        current = new LocationItem(line.Substring(1));
                        currentCat.items.Add(current);
                        availableItems.Add(current);
                        current.category = currentCatName;
                    }
                    else if (line.StartsWith("P:"))
                    {
                        current.pictures.Add(line.Substring(2).Trim());
                    }
                    else if (line.StartsWith("D:"))
                    {
                        current.distractors.Add(line.Substring(2).Trim());
                    }
                    
                }
            }
        }

        /// <summary>
        /// A "-name" line starts a background, and START and END are kept apart from the playable
        /// pool. "D:" and "P:" lines add a distractor or a picture. Any other line becomes a hint
        /// line of the current background. Each finished background, the last one included, goes
        /// through VerifyContainsAllCategories.
        /// </summary>
        private void LoadBackgrounds(string filename)
        {
            LocationBackground current = null;
            string text = QuateVia.ResourceList.Instance.GetText(filename);
            using (TextReader sr = new StringReader(text))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    if (line.StartsWith("-"))
                    {
                        if (current != null)
                        {
                            VerifyContainsAllCategories(current);
                        }
                        string name = line.Substring(1);
                        current = new LocationBackground(name);
                        if (name == "START")
                        {
                            start = current;
                        }
                        else if (name == "END")
                        {
                            end = current;
                        }
                        else
                        {
                            backgrounds.Add(current);
                        }

                    }
                    else if (line.StartsWith("D:"))
                    {
                        current.distractors.Add(line.Substring(2).Trim());
                    }
                    else if (line.StartsWith("P:"))
                    {
                        current.pictures.Add(line.Substring(2).Trim());
                    }
                    else
                    {
                        current.hintLines.Add(line);
                    }
                }
            }
            VerifyContainsAllCategories(current);
        }

        private void VerifyContainsAllCategories(LocationBackground current)
        {
        }

        public override bool IsTrialDifficultySupported()
        {
            return false;
        }

        /// <summary>
        /// Groups the items listed under one category line. Repeating a category line replaces its
        /// dictionary entry with a new, empty category.
        /// </summary>
        private class LocationItemCategory
        {
            internal List<LocationItem> items = new List<LocationItem>();
            private string name;

            public LocationItemCategory(string name)
            {
                this.name = name;
            }
        }
    }
}
