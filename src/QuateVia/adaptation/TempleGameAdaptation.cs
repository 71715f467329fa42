/*
 * Builds word-matching trials from a text content file. Symbol lines give items up to four
 * grammatical word forms, and set lines name item subsets. Hint lines are templates with slots
 * like {G1}, sorted into ranked groups and into pools by distractor count. SetupAdaptation must
 * run before SetContent, whose item parsing drops names missing from the word-form table.
 * GetNextTrialInternal picks a group, a distractor count, a hint and a target, storing the hint in
 * currentHint. GetCurrentHintText then fills that hint's slots and records its text, so the next
 * pick avoids it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using QuateVia.adaptation;
using QuateVia.ingame;
using UnityEngine;

namespace QuateVia.adaptation
{
    public class TempleGameAdaptation : AdaptationBase
    {
        /// <summary>
        /// Splits tokens on symbol lines and item names on set lines. Runs of spaces, commas or
        /// pipes count as one split, since empty entries are dropped.
        /// </summary>
        private static readonly char[] SEPARATORS = new[] { ' ', ',', '|' };

        /// <summary>
        /// Splits the parameter part of a hint line, before its first '|', into key=value entries.
        /// </summary>
        private static readonly char[] PARAM_SEPARATORS = new[] { ',' };

        /// <summary>
        /// A group's rank times 1000 outweighs distractor slots at 100 each, and these outweigh
        /// text length at 10 per character. Group rank dominates unless a hint reaches 100
        /// characters.
        /// </summary>
        private const int GROUP_DIFFICULTY_POINTS = 1000;
        private const int DISTRACTOR_COUNT_POINTS = 100;
        private const int HINT_TEXT_LENGTH_POINTS = 10;

        /// <summary>
        /// Hint lines fall into this group until the content file names another group with a [name]
        /// line.
        /// </summary>
        private const string DEFAULT_GROUP = "default";

        /// <summary>
        /// Slot digits may run from 0 to this value. A hint therefore uses at most three
        /// distractors, and each group keeps this value plus one hint pools.
        /// </summary>
        public const int MAX_DISTRACTOR_SLOTS_IN_HINTS = 3;

        /// <summary>
        /// Holds one item's spellings, indexed by WordForm. A missing form falls back to the
        /// nominative at index 0.
        /// </summary>
        public class ItemWithWordForms
        {
            private string[] wordForms;

            public ItemWithWordForms()
            {
                wordForms = new string[(int)WordForm.NUM_FORMS];
            }

            public string GetForm(WordForm form)
            {
                // An unset or empty form returns the nominative entry. That entry is itself null
                // if the item line gave only prefixed forms and no nominative.
                if (wordForms == null || wordForms.Length < (int)form || string.IsNullOrEmpty(wordForms[(int)form]))
                {
                    return wordForms[0];
                }

                return wordForms[(int)form];
            }

            public void SetForm(WordForm form, string text)
            {
                wordForms[(int)form] = text;
            }

            public string this[WordForm form]
            {
                get { return GetForm(form); }
                set { SetForm(form, value); }
            }
        }

        /// <summary>
        /// A named list of item names that a hint can restrict its target and distractors to
        /// through its set parameter. Only names already defined as items get stored.
        /// </summary>
        public class SymbolSet
        {
            public SymbolSet(string name)
            {
                Name = name;
                Symbols = new List<string>();
            }

            public List<string> Symbols { get; private set; }
            public string Name { get; private set; }
        }

        /// <summary>
        /// A hint template plus its parsed line parameters. Its difficulty combines distractor
        /// slots, text length and an optional offset, and TotalDifficulty adds the owning group's
        /// rank.
        /// </summary>
        public class Hint
        {
            internal const string PARAM_SYMBOLSET = "set";
            internal const string PARAM_TARGET = "target";
            internal const string PARAM_DIFFICULTY_OFFSET = "difficulty";

            private int difficulty;

            public Hint(string text, HintGroup parentGroup, List<KeyValuePair<string, string>> paramsList = null)
            {
                ParentGroup = parentGroup;
                Text = text;

                // Example: "{N0} or {P0}, not {N2}" has two distinct slots, 0 and 2, so NumSlots
                // is 2. The Difficulty is then 100 for the one distractor slot plus 10 per
                // character.
                NumSlots = CountUniqueFormatSlots(text);

                // Hints with more distractors are more difficult..
                Difficulty = NumDistractorSlots * DISTRACTOR_COUNT_POINTS;
                // ..and longer hints are more difficult
                Difficulty += text.Length * HINT_TEXT_LENGTH_POINTS;

                if (paramsList != null)
                {
                    foreach (KeyValuePair<string, string> param in paramsList)
                    {
                        // Keys match the constants case-insensitively, and a later duplicate key
                        // overrides an earlier one. Unknown keys only log a warning, and a
                        // non-numeric difficulty leaves the offset at 0.
                        switch (param.Key.ToLowerInvariant())
                        {
                            default:
                                Debug.LogWarning("Unknown hint line parameter: " + param.Key + " = " + param.Value +
                                                 " for line: " + text);
                                break;

                            case PARAM_SYMBOLSET:
                                SymbolSet = param.Value;
                                break;

                            case PARAM_TARGET:
                                ForcedTarget = param.Value;
                                break;

                            case PARAM_DIFFICULTY_OFFSET:
                                int diff = 0;
                                if (Int32.TryParse(param.Value, out diff))
                                {
                                    DifficultyOffset = diff;
                                }
                                break;
                        }
                    }
                }
            }

            public HintGroup ParentGroup { get; private set; }
            public string Text { get; private set; }
            public string SymbolSet { get; private set; }
            public string ForcedTarget { get; private set; }
            public int DifficultyOffset { get; private set; }

            public int Difficulty
            {
                // The offset is added when the property is read, so a negative DifficultyOffset
                // lowers the hint below its computed value.
                get { return difficulty + DifficultyOffset; }
                private set { difficulty = value; }
            }

            public int TotalDifficulty
            {
                // Example: "Find {N0}" is 9 characters with one slot. In the second group created
                // it scores 90 + 2000 = 2090 before any offset.
                get { return Difficulty + ParentGroup.Difficulty; }
            }

            /// <summary>
            /// Number of format slots ({Nn0}-{Nn3}) in the text we can replace,
            /// we don't count duplicates
            /// </summary>
            public int NumSlots { get; private set; }

            /// <summary>
            /// How many distractors are found in the text,
            /// all non-target slots count as distractors..
            /// (e.g. "What is {Gn0}, not {Gn1}?" has 1 distractor found in it
            /// because the target word ({0}) is used only once.
            /// </summary>
            public int NumDistractorSlots
            {
                // A hint with a target parameter and no slots has NumSlots 0, which makes this -1.
                get { return NumSlots - 1; }
            }
        }

        /// <summary>
        /// Hints sharing a [group] header. The Difficulty rank comes from creation order, and
        /// HintTextPools[k] holds the hints that need exactly k distractors.
        /// </summary>
        public class HintGroup
        {
            public HintGroup(string groupName)
            {
                GroupName = groupName;
                // The counter is static and is reset to 0 in SetupAdaptation. The first group
                // created after setup gets 1000, the next 2000, and so on.
                Difficulty = ++nextDifficultyIndex * GROUP_DIFFICULTY_POINTS;
                HintTextPools = new List<Hint>[MAX_DISTRACTOR_SLOTS_IN_HINTS + 1];
                for (int i = 0; i < HintTextPools.Length; i++)
                {
                    HintTextPools[i] = new List<Hint>();
                }
                Debug.Log("Group " + groupName + " created, diff: " + Difficulty);
            }

            public List<Hint>[] HintTextPools { get; private set; }
            public string GroupName { get; private set; }
            public int Difficulty { get; private set; }

            internal static int nextDifficultyIndex = 0;

            /// <summary>
            /// How many distractor slots the hint texts in this
            /// group require at minimum to be usable.
            /// </summary>
            public int GetRequiredDistractorCount()
            {
                // Keeps the largest NumDistractorSlots across all pools, starting from 0, so
                // slotless hints at -1 never lower it. Every hint in the group can then be filled;
                // a group with no slotted hints yields 0.
                int minDistrCount = 0;

                foreach (List<TempleGameAdaptation.Hint> hints in HintTextPools)
                {
                    foreach (Hint h in hints)
                    {
                        int distrCount = h.NumDistractorSlots;
                        if (minDistrCount < distrCount)
                        {
                            minDistrCount = distrCount;
                        }
                    }
                }

                Debug.Log(" " + minDistrCount + " distractors required for " + GroupName);
                return minDistrCount;
            }
        }

        // "Nn3", "1" ,"Pn0", "Gn2", "Cn0"
        public enum WordForm
        {
            /// <summary>
            /// ParseWordForm returns this for unrecognised prefix letters. The other values index
            /// the ItemWithWordForms storage, and NUM_FORMS is its length.
            /// </summary>
            Unknown = -1,
            Nominative = 0,
            Genitive,
            Partitive,
            Compound,

            NUM_FORMS,
        }

        public enum AdaptationParams
        {
            /// <summary>
            /// Key for the content file path. SetupAdaptation reads it from the level's adaptation
            /// settings, using the current field value as default.
            /// </summary>
            [Template(typeof(string))]
            contentFile,
        }

        /// <summary>
        /// Items that trials draw from; SetContent replaces this list.
        /// </summary>
        private List<TrialItem> trialItems = new List<TrialItem>();
        /// <summary>
        /// Scratch list of remaining distractor candidates, refilled on each GetNextTrialInternal
        /// call.
        /// </summary>
        private List<TrialItem> distractors = new List<TrialItem>();
        /// <summary>
        /// Word forms keyed by item name and filled by symbol lines. The dictionary's default
        /// comparer makes names case-sensitive.
        /// </summary>
        private Dictionary<string, ItemWithWordForms> itemDefs = new Dictionary<string, ItemWithWordForms>();
        private Dictionary<string, SymbolSet> symbolSets = new Dictionary<string, SymbolSet>();

        /// <summary>
        /// Created once per instance, so its pick history spans every trial of this adaptation.
        /// </summary>
        private TargetSelector targetSelector = new TargetSelector();

        private string contentFile = "levels/TempleGameContent.txt";

        /// <summary>
        /// Index into groupedHints for the current trial. A higher index also widens the distractor
        /// range in GetNextTrialInternal.
        /// </summary>
        private int trialDifficulty;
        private List<HintGroup> groupedHints;

        /// <summary>
        /// The hint chosen by the last GetNextTrialInternal. GetCurrentHintText fills it, or falls
        /// back to the bare target word when it is null.
        /// </summary>
        private Hint currentHint;
        /// <summary>
        /// Text of the last hint rendered by GetCurrentHintText, which PickNextHintText tries not
        /// to repeat.
        /// </summary>
        private string lastHintTextFormat;

        /// <summary>
        /// Reusable buffers shared across calls; each method clears them before use.
        /// </summary>
        private List<TrialItem> substitutions = new List<TrialItem>();
        private List<Hint> potentialHints = new List<Hint>();
        private StringBuilder hintBuf = new StringBuilder();
        private StringBuilder wordBuf = new StringBuilder();

        private int minNumberOfItems;
        private int maxNumberOfItems;
        private int trialsLeft;

        /// <summary>
        /// Within this class it is passed only to target selection. The other random choices go
        /// through UnityEngine.Random.
        /// </summary>
        private System.Random rand = new MersenneTwister();

        public TempleGameAdaptation()
            : base()
        {
        }

        public override Trial GetNextTrialInternal()
        {
            // No trial is produced when there are no items, for example when SetContent got null
            // or every name was undefined.
            if (trialItems.Count == 0)
            {
                return null;
            }

            // The integer Range excludes its upper bound, so every existing group index has an
            // equal chance.
            trialDifficulty = UnityEngine.Random.Range(0, groupedHints.Count);

            // Example: minItems 3 and a group requiring 2 distractors at index 1 give minDis 2.
            // With maxItems 6 the exclusive bound is min(6, 2+2+1) = 5, so 2 to 4 distractors are
            // drawn.
            int minDis = minNumberOfItems - 1;
            // Make sure we have enough distractors to satisfy our hint text requirements
            minDis = Mathf.Max(minDis, groupedHints[trialDifficulty].GetRequiredDistractorCount());

            // Select number of distractors
            int numDistractors = UnityEngine.Random.Range(minDis,
                                                          Mathf.Min(maxNumberOfItems,
                                                                    minDis + 2 + trialDifficulty));

            // Pick proper hint for the number of distractors
            List<TrialItem> itemPool = trialItems;
            SymbolSet symbolSet = null;

            // The hint is picked before the pool is narrowed. A symbol set with fewer than
            // numDistractors + 1 items therefore leads to repeated distractors below.
            currentHint = PickNextHintText(numDistractors);
            if (currentHint != null && !String.IsNullOrEmpty(currentHint.SymbolSet))
            {
                // An unknown set, or one with fewer than 2 of the items, only logs an error and
                // the full item list stays in use.
                if (!symbolSets.TryGetValue(currentHint.SymbolSet, out symbolSet))
                {
                    Debug.LogError("Invalid symbol set: " + currentHint.SymbolSet);
                }
                else
                {
                    // Keeps trialItems order and filters by case-sensitive name membership in the
                    // set.
                    itemPool = new List<TrialItem>();

                    // Create valid subset of the current items based on the symbol set
                    foreach (TrialItem item in trialItems)
                    {
                        if (symbolSet.Symbols.Contains(item.name))
                        {
                            itemPool.Add(item);
                        }
                    }

                    if (itemPool.Count < 2)
                    {
                        Debug.LogError("Too few items in symbol set: " + symbolSet.Name);
                        itemPool = trialItems;
                    }
                }
            }

            Trial returnValue = new Trial();

            // Pick target
            TrialItem target = null;
            if (currentHint != null && !String.IsNullOrEmpty(currentHint.ForcedTarget))
            {
                // The forced target is searched case-insensitively in the pool. If it is not
                // there, the random selector decides instead.
                target = itemPool.Find(delegate(TrialItem i)
                {
                    return i.name.EqualsIgnoreCase(currentHint.ForcedTarget);
                });
            }

            if (target == null)
            {
                target = targetSelector.GetTarget(itemPool, rand);
            }

            // The target is cloned and flagged, so the shared item in itemPool stays unmarked. It
            // goes in first, at index 0, until the shuffle at the end.
            TrialItem clonedItem = target.Clone();

            clonedItem.isTarget = true;
            returnValue.AddItem(clonedItem);

            distractors.Clear();
            distractors.AddRange(itemPool);
            // Removes the first element equal to the target from the candidate list.
            distractors.Remove(target);

            for (int i = 0; i < numDistractors; i++)
            {
                int distractorIndex;
                TrialItem distractor;
                if (distractors.Count > 0)
                {
                    // Drawing without replacement keeps distractors distinct while candidates
                    // last.
                    distractorIndex = UnityEngine.Random.Range(0, distractors.Count);
                    distractor = distractors[distractorIndex];
                    distractors.RemoveAt(distractorIndex);
                }
                else
                {
                    // World runs out of distractors (or never had any), fill
                    // the question with a random distractor already present
                    // ..
                    // We take the index from excluding possible target item
                    distractorIndex = UnityEngine.Random.Range(1, returnValue.Items.Count);
                    distractor = returnValue.Items[distractorIndex];
                }

                // Each distractor is cloned, so repeated picks become separate objects in the
                // trial.
                returnValue.AddItem(distractor.Clone());
            }

            // Shuffling last hides the target's position. Until this point the index-0 rule used
            // for repeats depends on the target staying first.
            returnValue.Items.Shuffle();

            return returnValue;
        }

        public override void TrialFinished(TrialResult trialResult, int answerClickedTimes)
        {
            // Canceled trials leave the counter untouched.
            if (trialResult == TrialResult.Canceled)
            {
                return;
            }

            // trialsLeft stops at 0. With CountOnlyCorrectTrialsForLevelEnding set, only first-try
            // correct answers count; otherwise every finished trial does.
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

        private Hint PickNextHintText(int numDistractors)
        {
            // Pools are indexed by distractor count. Taking pools 0 through numDistractors, capped
            // at the last pool, gathers every hint this trial can fill; for example, 1 distractor
            // takes pools 0 and 1.
            List<Hint>[] hintTextGroup = groupedHints[trialDifficulty].HintTextPools;
            potentialHints.Clear();

            for (int i = 0; i <= Mathf.Min(numDistractors, hintTextGroup.Length - 1); i++)
            {
                potentialHints.AddRange(hintTextGroup[i]);
            }

            // Returning null lets the trial use the unrestricted item pool. GetCurrentHintText
            // then shows just the target's nominative form.
            if (potentialHints.Count <= 0)
            {
                Debug.LogError("No suitable hint texts found, distractors: " + numDistractors + ", group: " + groupedHints[trialDifficulty].GroupName);

                return null;
            }

            Debug.Log("<color=yellow>(" + groupedHints[trialDifficulty].GroupName + ") DISTRACTORS: " + numDistractors + ", " +
                      potentialHints.Count + " potential texts -></color>");
            
            foreach (Hint h in potentialHints)
            {
                Debug.Log("  - " + h.Text + ", diff: <color=yellow>" + h.TotalDifficulty + "</color>");
            }

            Hint pick = null;
            int count = 0;
            do
            {
                // Redraws up to 100 times while the pick has the same text as the last rendered
                // hint. If only that text exists, the 100th draw is returned anyway.
                pick = potentialHints[UnityEngine.Random.Range(0, potentialHints.Count)];
            } while (++count < 100 && pick.Text.Equals(lastHintTextFormat));

            return pick;
        }

        public string GetCurrentHintText(TrialItem target, List<TrialItem> distractors)
        {
            if (currentHint == null)
            {
                return GetItemWordForms(target.name)[WordForm.Nominative];
            }

            string format = currentHint.Text;
            hintBuf.Length = 0;
            hintBuf.Append(format);

            // Slot digit N refers to substitutions[N]: 0 is the target, and 1 onward are the
            // distractors in the order given.
            substitutions.Clear();
            substitutions.Add(target);
            substitutions.AddRange(distractors);

            MatchCollection matches = GetSlotMatches(format);
            // Match positions come from the unchanged format while replacements go into hintBuf.
            // The positions therefore stay valid as words of other lengths are substituted.
            foreach (Match match in matches)
            {
                if (!match.Success)
                    continue;

                char prefix = format[match.Index + 1];

                WordForm form = ParseWordForm(prefix);
                if (form == WordForm.Unknown)
                {
                    Debug.LogWarning("Unknown word form in " + match.Value);
                    continue;
                }

                // The digit after the form letter selects the item; for example, the '2' in {P2}
                // picks the second distractor.
                int itemIndex = format[match.Index + 2] - '0';

                TrialItem currentItem = substitutions[itemIndex];
                ItemWithWordForms itemContent = GetItemWordForms(currentItem.name);
                if (itemContent == null)
                {
                    Debug.LogError("Didn't find content for " + currentItem.name);
                    continue;
                }

                wordBuf.Length = 0;
                // StringBuilder.Replace swaps every occurrence of the slot text. A repeated slot
                // is filled at its first match, with that match's capitalisation, and later
                // matches find nothing left to replace.
                wordBuf.Append(itemContent.GetForm(form));

                // Uppercase the first letter of the (content) word
                // if it is first word of the hint text
                // or first word of a sentence
                if (match.Index == 0 || IsFirstWordInSentence(format, match.Index))
                {
                    // Capitalisation is decided on the template text. A slot at the very start, or
                    // after '.', '!', '?' or ';' with whitespace skipped, gets an uppercase first
                    // letter.
                    wordBuf[0] = Char.ToUpperInvariant(wordBuf[0]);
                }

                // Make the replacement
                hintBuf.Replace(match.Value, wordBuf.ToString());
            }

            Debug.Log("<color=lime>Used hint " + currentHint.Text.Substring(0, Mathf.Min(10, currentHint.Text.Length)) + "..., diff: " +
                      currentHint.TotalDifficulty + "</color>");

            // Recording the rendered text lets the next PickNextHintText avoid it.
            lastHintTextFormat = format;
            potentialHints.Clear();
            substitutions.Clear();

            return hintBuf.ToString();
        }

        public ItemWithWordForms GetItemWordForms(string item)
        {
            ItemWithWordForms result = null;
            // Returns null for names absent from itemDefs; lookups are case-sensitive.
            if (itemDefs.TryGetValue(item, out result))
            {
                return result;
            }

            return null;
        }

        public override void SetupAdaptation()
        {
            // Resetting the static counter makes group ranks start again at 1000 for each setup.
            HintGroup.nextDifficultyIndex = 0;

            minNumberOfItems = levelSettings.adaptationSettings.minItems;
            maxNumberOfItems = levelSettings.adaptationSettings.maxItems;
            Debug.Log("ITEMS, min: " + minNumberOfItems + ", max: " + maxNumberOfItems);
            trialsLeft = levelSettings.adaptationSettings.trialCount;

            // Groups are rebuilt from scratch, but itemDefs and symbolSets are not cleared here.
            // Earlier definitions survive a repeated setup, and repeated symbol lines are then
            // skipped.
            groupedHints = new List<HintGroup>();

            contentFile = levelSettings.adaptationSettings.GetAdaptationParam(AdaptationParams.contentFile, contentFile);
            string text = ResourceList.Instance.GetText(contentFile);
            if (String.IsNullOrEmpty(text))
            {
                Debug.LogError("Failed to load TempleGame text content from " + contentFile + "!");
                // When the file is missing, no groups exist.
                return;
            }
            using (StringReader reader = new StringReader(text))
            {
                string line = null;
                // name of the current hint text group
                string currentGroup = DEFAULT_GROUP;

                // The tests run in order, so a line with '{' and '}', or with '|' and '=' past its
                // first character, is parsed as a hint. Set lines must come after the symbol lines
                // they reference.
                while ((line = reader.ReadLine()) != null)
                {
                    // Trim whitespace
                    line = line.Trim();

                    // Skip empty lines and comments
                    if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                        continue;

                    // We have a hint text if there's at least one '{' and '}'
                    // OR hint line has parameters - e.g. set=practice|--> a good {Nn0}
                    if ((line.IndexOf('{') >= 0 && line.IndexOf('}') > 0) ||
                        (line.IndexOf('|') > 0 && line.IndexOf('=') > 0))
                    {
                        ParseHintLine(line, currentGroup);
                    }
                    // Hint text groups
                    else if (line.IndexOf('[') >= 0 && line.IndexOf(']') > 0)
                    {
                        ParseGroupLine(line, ref currentGroup);
                    }
                    // Symbol sets
                    else if (line.IndexOf('=') > 0)
                    {
                        ParseSymbolSetLine(line);
                    }
                    else
                    {
                        ParseSymbolLine(line);
                    }
                }
            }
        }

        private void ParseGroupLine(string line, ref string currentGroup)
        {
            // The group name is everything between the first '[' and the last ']', untrimmed.
            int start = line.IndexOf('[');
            int end = line.LastIndexOf(']');
            if (start < 0 || end <= start)
            {
                Debug.LogError("Invalid group line: " + line);
                return;
            }

            string newGroup = line.Substring(start + 1, end - start - 1);

            Debug.Log("GROUP: '" + newGroup + "'");
            // Only the name changes here; GetHintTextGroup creates the group when its first hint
            // is parsed. A header with no hints produces no group, and ranks follow first-hint
            // order.
            currentGroup = newGroup;
        }

        private void ParseHintLine(string line, string currentGroup)
        {
            HintGroup group = GetHintTextGroup(currentGroup);
            List<Hint>[] textPools = group.HintTextPools;

            List<KeyValuePair<string, string>> paramsList = null;
            // Parse parameters of the line (if they're present in the hint line)
            int paramsIndicator = line.IndexOf('|');
            if (paramsIndicator > 0)
            {
                // Everything before the first '|' is parameters, and the trimmed text after it is
                // the template.
                string paramsLine = line.Substring(0, paramsIndicator).Trim();
                paramsList = ParseHintParameters(paramsLine);

                line = line.Substring(paramsIndicator + 1).Trim();
            }

            // A target parameter lets a hint skip the slot-count and target-slot checks, which is
            // how a hint with no slots at all can be stored.
            bool needsTargetSlot = true;
            if (paramsList != null)
            {
                foreach (KeyValuePair<string, string> param in paramsList)
                {
                    if (param.Key.EqualsIgnoreCase(Hint.PARAM_TARGET))
                    {
                        needsTargetSlot = false;
                        break;
                    }
                }
            }

            int numUniqueSlots = CountUniqueFormatSlots(line);

            if (needsTargetSlot)
            {
                // With four pools, 1 to 4 distinct slots are accepted. The target slot is detected
                // by any "0}" after the first character.
                if (numUniqueSlots <= 0 || numUniqueSlots > textPools.Length)
                {
                    Debug.LogError("Invalid number of format slots in hint text line: " + line);
                    return;
                }

                // Syntax check for target slot
                if (line.IndexOf("0}") <= 0)
                {
                    Debug.LogError("Hint text line didn't contain target slot, skipping: " + line);
                    return;
                }
            }

            // Syntax check for the slots
            bool syntaxError = false;
            MatchCollection matches = GetSlotMatches(line);
            foreach (Match match in matches)
            {
                if (!match.Success)
                    continue;

                char prefix = line[match.Index + 1];

                WordForm form = ParseWordForm(prefix);
                if (form == WordForm.Unknown)
                {
                    Debug.LogError("Unknown word form " + match.Value + " in line " + line);
                    syntaxError = true;
                    continue;
                }

                // The slot digit must be 0 to 3. Every bad slot is logged before the whole line is
                // dropped.
                int itemIndex = line[match.Index + 2] - '0';
                if (itemIndex < 0 || itemIndex > MAX_DISTRACTOR_SLOTS_IN_HINTS)
                {
                    Debug.LogError("Invalid slot index " + itemIndex + " (should be 0-" +
                                   MAX_DISTRACTOR_SLOTS_IN_HINTS + ") in " + match.Value + ", line: " + line);
                    syntaxError = true;
                    continue;
                }
            }

            // A valid line goes into the pool for its distinct slot count minus one, and slotless
            // lines go into pool 0. Literal backslash-n sequences become newlines.
            if (syntaxError)
            {
                Debug.LogError("Line " + line + " had errors, skipping..");
            }
            else
            {
                // number of unique number slots - 1
                textPools[Mathf.Max(0, numUniqueSlots - 1)].Add(new Hint(line.Replace("\\n", "\n"), group, paramsList));
            }
        }

        private List<KeyValuePair<string, string>> ParseHintParameters(string paramsLine)
        {
            List<KeyValuePair<string, string>> paramsList = new List<KeyValuePair<string, string>>();
            // Entries without '=', or starting with it, are logged and dropped. Keys and values
            // are trimmed, and order and duplicates are kept.
            string[] kvPairs = paramsLine.Split(PARAM_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            foreach (string kvPair in kvPairs)
            {
                int eqIndex = kvPair.IndexOf('=');
                if (eqIndex <= 0)
                {
                    Debug.LogError("Invalid parameter syntax: " + kvPair);
                    continue;
                }

                string key = kvPair.Substring(0, eqIndex).Trim();
                string value = kvPair.Substring(eqIndex + 1).Trim();
                paramsList.Add(new KeyValuePair<string, string>(key, value));
            }

            return paramsList;
        }

        private void ParseSymbolLine(string line)
        {
            ItemWithWordForms defs = new ItemWithWordForms();
            string[] tokens = line.Split(SEPARATORS, StringSplitOptions.RemoveEmptyEntries);

            if (tokens == null || tokens.Length < 2)
            {
                Debug.LogError("Invalid symbol line: " + line);
                return;
            }

            // item is always first token..
            string item = tokens[0];
            // A repeated item name keeps its first definition.
            if (itemDefs.ContainsKey(item))
            {
                Debug.LogWarning("Already defined symbol " + item);
                return;
            }

            // "<key>: <value>" can be in any order...
            for (int i = 1; i < tokens.Length; i++)
            {
                string token = tokens[i];
                
                // A token such as G:word sets the form named by the character just before the
                // colon.
                int colonIndex = token.IndexOf(':');
                if (colonIndex > 0)
                {
                    char prefix = token[colonIndex - 1];
                    string text = token.Substring(colonIndex + 1);

                    WordForm wf = ParseWordForm(prefix);
                    if (wf == WordForm.Unknown)
                    {
                        Debug.LogWarning("Unknown item prefix " + prefix + " in " + token + "!");
                        continue;
                    }

                    defs[wf] = text;
                }
                else
                {
                    // A token without a colon takes its form from its position: tokens 1 to 4 fill
                    // Nominative to Compound, counting prefixed tokens too. So "item a b" makes a
                    // nominative and b genitive, and a fifth such token stops parsing.
                    WordForm wf = (WordForm)(i - 1);
                    if (wf == WordForm.NUM_FORMS)
                    {
                        Debug.LogWarning("Too many word forms given in line " + line + ", word: " + token);
                        break;
                    }

                    defs[wf] = token;
                }
            }

            // The item is stored even when every token had an unknown prefix, which leaves all its
            // forms empty.
            itemDefs[item] = defs;
        }

        private void ParseSymbolSetLine(string line)
        {
            int equalsIndex = line.IndexOf('=');
            // The set name is the text before the first '=', and a later line with the same name
            // replaces the set.
            string setName = line.Substring(0, equalsIndex).Trim();
            string[] items = line.Substring(equalsIndex + 1).Split(SEPARATORS, StringSplitOptions.RemoveEmptyEntries);

            SymbolSet set = new SymbolSet(setName);
            foreach (string item in items)
            {
                // Only names defined by earlier symbol lines are accepted.
                ItemWithWordForms defs = GetItemWordForms(item);
                if (defs == null)
                {
                    Debug.LogError("Undefined symbol: " + item + " in symbol set " + setName);
                    continue;
                }
                set.Symbols.Add(item);
            }

            symbolSets[setName] = set;
        }

        private HintGroup GetHintTextGroup(string groupName)
        {
            foreach (HintGroup group in groupedHints)
            {
                // Group names match exactly, so headers that differ only in case make separate
                // groups.
                if (group.GroupName.Equals(groupName))
                {
                    return group;
                }
            }

            HintGroup newGroup = new HintGroup(groupName);
            groupedHints.Add(newGroup);
            return newGroup;
        }

        public void VerifySymbolDefinitions(TempleGameItemCollection symbolCollection)
        {
            foreach (KeyValuePair<string, ItemWithWordForms> kv in itemDefs)
            {
                // Warns for each defined item the collection lacks; nothing is removed.
                if (symbolCollection.GetItem(kv.Key) == null)
                {
                    Debug.LogWarning("Unknown symbol '" + kv.Key + "'!");
                }
            }
        }

        private WordForm ParseWordForm(char prefix)
        {
            // Letters map case-insensitively. Any other character gives Unknown, which callers log
            // and skip.
            switch (prefix)
            {
                default:
                    return WordForm.Unknown;

                case 'N':
                case 'n':
                    return WordForm.Nominative;

                case 'G':
                case 'g':
                    return WordForm.Genitive;

                case 'P':
                case 'p':
                    return WordForm.Partitive;

                case 'C':
                case 'c':
                    return WordForm.Compound;
            }
        }

        public override int GetTrialsLeft(bool includePracticeTrials = true)
        {
            // Returns -1 whatever trialsLeft holds.
            return -1;
        }

        public override void SetContent(IList<string> content)
        {
            // Null content leaves the item list empty, so GetNextTrialInternal returns null.
            trialItems.Clear();

            if (content != null)
            {
                // The cast holds because ParseItemList builds a List.
                this.trialItems = (List<TrialItem>)ParseItemList(content);
            }
        }

        protected internal override IList<TrialItem> ParseItemList(IList<string> content)
        {
            if (content == null)
            {
                return null;
            }

            List<TrialItem> result = new List<TrialItem>(content.Count);

            for (int i = 0; i < content.Count; i++)
            {
                // Comments, blank lines and unknown names come back as null and are left out.
                TrialItem item = ParseTempleItem(content[i]);
                if (item != null)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        private TrialItem ParseTempleItem(string s)
        {
            s = s.Trim();
            if (s.StartsWith(";") || s.StartsWith("//") || s.Length == 0)
            {
                return null;
            }

            int start = 0;
            int end = -1;

            // A quoted name ends at the next quote and may contain spaces. Otherwise the name ends
            // at the first space or tab, whichever comes first, so "key rest" gives key.
            if (s.StartsWith("\""))
            {
                start = 1;
                end = s.IndexOf('"', 1);
            }
            else
            {
                end = s.IndexOf(' ');
                int tabIndex = s.IndexOf('\t');
                if (tabIndex >= 0 && (tabIndex < end || end < 0))
                {
                    end = tabIndex;
                }
            }

            // When no terminator is found, the name runs to the end of the line.
            if (end < 0)
            {
                end = s.Length;
            }

            string itemName = s.Substring(start, end - start);

            // Is item defined?
            if (!itemDefs.ContainsKey(itemName))
            {
                Debug.LogWarning("Didn't find translations for symbol named '" + itemName + "'!");
                return null;
            }

            // Only names with a word-form entry from the content file reach here. The item name is
            // passed for both of the first two constructor arguments.
            return new TrialItem(itemName, itemName, null)
            {
                presetSoundName = null,
            };
        }

        public override bool IsTrialDifficultySupported()
        {
            return base.IsTrialDifficultySupported();
        }

        /// <summary>
        /// Count the number of unique format slots like {Nn0}, {Nn1} etc. in the text.
        /// </summary>
        private static int CountUniqueFormatSlots(string text)
        {
            // Digits 0-9 each get a flag, so a repeated slot counts once; the digit is read two
            // characters after each '{'. Example: "{N0} or {P0}, not {G2}" flags 0 and 2 and
            // returns 2.
            bool[] slotUsed = new bool[10];

            int index = -1;
            while (true)
            {
                int prevIndex = index;

                index = text.IndexOf('{', index + 1);
                // When IndexOf finds no further '{', it returns -1, which ends the scan.
                if (index > prevIndex)
                {
                    int currSlot = text[index + 2] - '0';
                    slotUsed[currSlot] = true;
                }
                else if (index < 0)
                {
                    break;
                }
            }

            int sum = 0;
            for (int i = 0; i < slotUsed.Length; i++)
            {
                if (slotUsed[i])
                    sum++;
            }

            return sum;
        }

        private static MatchCollection GetSlotMatches(string text)
        {
            // A slot is '{', one word character, one digit and '}', as in {G1}; forms written with
            // two letters do not match.
            return Regex.Matches(text, "(\\{\\w\\d\\})", RegexOptions.CultureInvariant);
        }

        private static bool IsFirstWordInSentence(string text, int index)
        {
            // Walks back over whitespace, and the first other character decides. A slot after a
            // comma or a word therefore stays lowercase.
            for (int i = index - 1; i >= 0; i--)
            {
                char c = text[i];
                if (Char.IsWhiteSpace(c))
                {
                    continue;
                }
                
                if (c == '.' || c == '!' || c == '?' || c == ';')
                {
                    return true;
                }

                break;
            }

            return false;
        }
    }
}
