/*
 * Builds word-choice trials that step through a word list. SetContent parses comma-separated lines
 * into a target word and optional forced distractors. SetupAdaptation loads the player's saved
 * position for the current indexName, per-length distractor counts and recent accuracy.
 * GetNextTrialInternal uses these to build a shuffled trial of target and distractors, sometimes
 * attaching a demo. TrialFinished reads the `trial` field left by the last GetNextTrialInternal
 * call, tunes the distractor count for that target length and advances and saves the position;
 * EndAdaptation stores the distractor counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuateVia;
using QuateVia.adaptation;
using QuateVia.ingame;

namespace QuateVia.adaptation
{
    public class EkapeliAlkuWordAdaptation : AdaptationBase
    {
        /// <summary>
        /// Read in SetupAdaptation through GetAdaptationParam; the Template attribute gives each
        /// parameter's value type.
        /// </summary>
        public enum AdaptationParams
        {
            [Template(typeof(string))]
			indexName,
            [Template(typeof(bool))]
            ContinueOnWrong,
            [Template(typeof(bool))]
            DemosEnabled,
            [Template(typeof(int))]
            maxDistractors,
        }

		/// <summary>
		/// One parsed content line: target is the first comma field, distractors the remaining
		/// fields, left null when the line has only one field.
		/// </summary>
		public class WordAdaptationWord
		{
			public string target;
			public string[] distractors;
		}

		/// <summary>
		/// Filled by SetContent and walked in order by index; GiveDemo sorts a copy, never this
		/// list.
		/// </summary>
		IList<WordAdaptationWord> content;

		public ItemCase letterCaseSetting;

		/// <summary>
		/// Set from the level's trialCount in SetupAdaptation and only counted down while positive.
		/// </summary>
		int trialsLeft = -1;

        /// <summary>
        /// Position in content, persisted per indexName; TrialFinished increments it without bound,
        /// so it can pass content.Count.
        /// </summary>
        int index = 0;
		/// <summary>
		/// Last built trial: GiveDemo attaches its demo here and TrialFinished reads its
		/// firstTarget.
		/// </summary>
		Trial trial;

        string indexName = "default";

        bool continueOnWrong = false;
        bool DemosEnabled = false;

        /// <summary>
        /// Fraction 0..1 of first-try-correct answers among recent multi-letter targets, set in
        /// SetupAdaptation and used by GiveDemo.
        /// </summary>
        float WordCorrectAnswerPercentage;

        /// <summary>
        /// Key is target word length, value is how many distractors to show; loaded in
        /// SetupAdaptation and saved in EndAdaptation.
        /// </summary>
        Dictionary<int, int> distractorCount = new Dictionary<int, int>();

		public int defaultDistractorCount = 2;
		protected bool removeDash = true;

        /// <summary>
        /// Counts demos attached; GetNextTrialInternal stops asking for demos once it reaches 2.
        /// </summary>
        int shownDemosOnThisLevel = 0;

		public EkapeliAlkuWordAdaptation()
		{
		}
		
		public override Trial GetNextTrialInternal()
		{
            // Past the end of the list a random word is used: with 50 words and index 60, any of
            // 0..49.
            int wordInd = index;

            if (wordInd >= content.Count)
            {
                wordInd = Random.Range(0, content.Count);
            }

            // Difficulty shifts the word 10 to 19 places (the int Random.Range excludes 20); index
            // 30 on EASY gives 11..20, and results are clamped to the list bounds.
            switch (PreferredTrialDifficulty)
            {
                case TrialDifficulty.EASY:
                    wordInd = Mathf.Max(0, wordInd - Random.Range(10, 20));
                    break;
                case TrialDifficulty.HARD:
                    wordInd = Mathf.Min(content.Count - 1, wordInd + Random.Range(10, 20));
                    break;
            }

            string target = content[wordInd].target;
            // Dashes split a word into syllables (GiveDemo splits on them), so they are dropped
            // before the word is shown.
            if (removeDash)
            {
                target = target.Replace("-", string.Empty);
            }
			string firstTarget = HandleCase(target, letterCaseSetting);
			trial = new Trial();

			int count = 0;
			// Distractor count is looked up by the cased target's length, falling back to
			// defaultDistractorCount.
			if (!distractorCount.TryGetValue(firstTarget.Length, out count))
			{
				count = defaultDistractorCount;
			}

            // A negative MaxDistractors leaves the count uncapped.
            if(MaxDistractors >= 0)
            {
                count = Mathf.Min(count, MaxDistractors);
            }

            int doubleLetterDistractors = 0;

			if (target.Length > 1) 
			{
				// Chance in percent of one double-letter distractor: count 1 gives 5, 2 gives 45,
				// 3 gives 85, 4 or more always; count 0 gives -35, so never.
				int doubleDistractorChance = 5 + (count - 1) * 40;
				if (Random.Range(0, 100) < doubleDistractorChance)
				{
					doubleLetterDistractors = 1;
				}
			}
			
            // The target passed here has had its dashes removed when removeDash is set, but its
            // case is not yet changed.
            string[] distractors = FindDistractors(target, count, doubleLetterDistractors, content[wordInd].distractors);
			
			foreach (string distractor in distractors)
			{
				// Distractors get the same dash removal and casing as the target so they match its
				// form.
				string distractorCanCase = HandleCase(distractor.Replace("-", string.Empty), letterCaseSetting);
				TrialItem item = new TrialItem(distractorCanCase, distractorCanCase);
				trial.AddItem(item);
			}
			
			// Only logs; the target is still added next to the matching distractor.
			if (trial.Contains(firstTarget))
			{
				//A duplicate would happen only if the distractor generator messed up.
				Debug.LogError("Trial already contains " + firstTarget + " as distractor!");
			}
            TrialItem targetItem = new TrialItem(firstTarget, firstTarget);
            targetItem.isTarget = true;
			targetItem.InitItemSound(true);
			trial.AddItem(targetItem);
			// Shuffled so the target's position varies from trial to trial.
			trial.Items.Shuffle();


            // Demos are considered only for multi-letter targets and at most twice per level.
            if (DemosEnabled && firstTarget.Length > 1 && shownDemosOnThisLevel < 2)
            {
                GiveDemo(target);
            }
           
			return trial;
		}

        /// <summary>
        /// Decides whether to attach a demo and builds it: the whole word as target, followed by
        /// its syllables or letters as separate items.
        /// </summary>
        void GiveDemo(string word)
        {
            bool askDemo = false;

            // Demos are always given for the first 15 words and for every third word below 30.
            if(index < 15)
            {
                askDemo = true;
            }

            if(index < 30 && index % 3 == 0)
            {
                askDemo = true;
            }

            // Otherwise a random chance: with accuracy 0.6 at index 50, p = 1 - 0.6 - 0.1 -
            // 50*0.002 = 0.2, so 20%; p at or below 0 never triggers.
            float p = (1f - WordCorrectAnswerPercentage) - 0.1f;

            p -= index * 0.002f;

            if(Random.Range(0f, 1f) < p)
            {
                askDemo = true;
            }

            if (askDemo)
            {
                shownDemosOnThisLevel++;
                string demoWord = null;

                // Early on the demo shows the trial's own word; later it shows a similar word from
                // the list.
                if (index < 15)
                {
                    demoWord = HandleCase(word, letterCaseSetting);
                }
                else
                {
                    // Sorting a copy keeps content in its list order for index.
                    List<WordAdaptationWord> w = new List<WordAdaptationWord>(content);
                    // Same-length words other than the target score 1000 minus their edit distance
                    // and all others score 0; -i1 + i2 sorts high scores first, so for "kala" the
                    // word "sala" (999) comes before "talo" (998).
                    w.Sort((a, b) =>
                    {
                        int i1 = 0;
                        if (a.target.Length == word.Length)
                        {
                            if (a.target != word)
                            {
                                int d = LevenshteinDistance(a.target, word);
                                i1 = 1000 - d;
                            }
                        }

                        int i2 = 0;
                        if (b.target.Length == word.Length)
                        {
                            if (b.target != word)
                            {
                                int d = LevenshteinDistance(b.target, word);
                                i2 = 1000 - d;
                            }
                        }
                        return (-i1 + i2);
                    });

                    // Picks one of the first six; with fewer than six close words this can be a
                    // word of another length or the target itself, since those tie at 0.
                    demoWord = HandleCase(w[Random.Range(0, Mathf.Min(w.Count, 6))].target, letterCaseSetting);
                }

                Trial demo = new Trial();
                trial.demo = demo;

                // The first demo item is the whole word without dashes, marked as target.
                TrialItem item = new TrialItem(demoWord.Replace("-", string.Empty), demoWord.Replace("-", string.Empty));
                item.InitItemSound(true);
                item.isTarget = true;
                trial.demo.AddItem(item);
                // Dashes remain only in words taken from the list without removal, for example
                // similar words chosen at index 15 or later.
                if (demoWord.Contains("-"))
                {
                    //If the word contains dashes, each syllable becomes its own item.
                    foreach (string syllable in demoWord.Split(new char[] { '-' }))
                    {
                        TrialItem syllableItem = new TrialItem(syllable, syllable);
                        syllableItem.InitItemSound(true);
                        demo.AddItem(syllableItem);
                    }
                }
                else
                {
                    for (int i = 0; i < demoWord.Length; i++)
                    {
                        string letter = demoWord.Substring(i, 1);
                        TrialItem item2 = new TrialItem(letter, letter);
                        item2.InitItemSound(true);
                        demo.AddItem(item2);
                    }
                }
            }
        }


		/// <summary>
		/// Takes up to dcount of the line's forced distractors in random order and asks the
		/// generator for the rest, passing the forced ones; with dcount 3 and one forced word the
		/// generator supplies 2.
		/// </summary>
		private string[] FindDistractors(string word, int dcount, int doubleLetterDistractors, string[] ForcedDistractors)
		{
			List<string> forced = new List<string>();
			if (ForcedDistractors != null)
			{
				// Shuffled first so a random subset is taken when there are more forced words than
				// needed.
				ForcedDistractors.Shuffle<string>();
				for (int i = 0; forced.Count < dcount && i < ForcedDistractors.Length; i++)
				{
					forced.Add(ForcedDistractors[i].Replace("-",string.Empty));
				}
			}
			int toCreate = dcount - forced.Count;
			if (toCreate > 0)
			{
				string[] distractors = QuateVia.adaptation.dimension.FinnishWordDistractorGenerator.GetRandomDistractors(word.Replace("-", string.Empty), toCreate, doubleLetterDistractors, forced.ToArray());
				forced.AddRange(distractors);
			}

			return forced.ToArray();
		}
		/// <summary>
		/// Returns false as soon as a letter's knowledge is below 4 in both lower and upper case;
		/// non-letter characters are skipped, and an empty string gives true.
		/// </summary>
		private bool KnowsLetters(string p)
		{
			for (int i = 0; i < p.Length; i++)
			{
				string letter = p.Substring(i,1);
				if (char.IsLetter(p, i))
				{
					float beenShown = Mathf.Max(PlayerKnowledge.GetItemKnowledge(letter.ToLowerInvariant()), PlayerKnowledge.GetItemKnowledge(letter.ToUpperInvariant()));
					if (beenShown < 4f)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Edit distance by the standard dynamic-programming table, where d[i,j] is the distance
		/// between the first i characters of s and the first j of t; "kala" against "sala" gives 1,
		/// and a null or empty side gives the other's length.
		/// </summary>
		public static int LevenshteinDistance(string s, string t)
		{
			if (string.IsNullOrEmpty(s))
			{
				if (string.IsNullOrEmpty(t))
					return 0;
				return t.Length;
			}

			if (string.IsNullOrEmpty(t))
			{
				return s.Length;
			}

			int n = s.Length;
			int m = t.Length;
			int[,] d = new int[n + 1, m + 1];

			// initialize the first row and column of the table to 0, 1, 2, ...
			for (int i = 0; i <= n; d[i, 0] = i++) ;
			for (int j = 1; j <= m; d[0, j] = j++) ;

			for (int i = 1; i <= n; i++)
			{
				for (int j = 1; j <= m; j++)
				{
					int cost = (t[j - 1] == s[i - 1]) ? 0 : 1;
					// The three candidates are deletion, insertion and substitution, the last free
					// when the characters match.
					int min1 = d[i - 1, j] + 1;
					int min2 = d[i, j - 1] + 1;
					int min3 = d[i - 1, j - 1] + cost;
					d[i, j] = System.Math.Min(System.Math.Min(min1, min2), min3);
				}
			}
			return d[n, m];
		}

		public override int GetTrialsLeft(bool includePracticeTrials = true)
		{
			return trialsLeft;
		}
		public override void SetupAdaptation()
		{
			// Level trial count; GetTrialsLeft returns this value unchanged.
			trialsLeft = levelSettings.adaptationSettings.trialCount;
            this.letterCaseSetting = QuateVia.player.PlayerHandler.CurrentPlayer.progress.GetLetterCase();

            distractorCount = QuateVia.player.PlayerHandler.CurrentPlayer.progress.GetSetting<Dictionary<int, int>>(QuateVia.player.ProgressID.EkapeliAlkuWordAdaptationDistractorCount, new Dictionary<int, int>());
            var indexes = QuateVia.player.PlayerHandler.CurrentPlayer.progress.GetSetting<Dictionary<string, int>>(QuateVia.player.ProgressID.EkapeliAlkuWordAdaptationIndex, null);

            continueOnWrong = levelSettings.adaptationSettings.GetAdaptationParam<bool>(AdaptationParams.ContinueOnWrong, false);
            DemosEnabled = levelSettings.adaptationSettings.GetAdaptationParam<bool>(AdaptationParams.DemosEnabled, false);
            // The distractor cap defaults to 3 when the level does not set it.
            MaxDistractors = levelSettings.adaptationSettings.GetAdaptationParam<int>(AdaptationParams.maxDistractors, 3);

            indexName = levelSettings.adaptationSettings.GetAdaptationParam<string>(AdaptationParams.indexName, indexName);
            // Reset before loading; TryGetValue also leaves index at 0 when indexName has no saved
            // entry.
            index = 0;
            if (indexes != null)
            {
                indexes.TryGetValue(indexName, out index);
            }

            // calculate correct answer percentage in last X trials
            var minilogs = QuateVia.player.PlayerHandler.CurrentPlayer.MiniLogs.miniLogs;
            int answers = 0;
            int corrects = 0;
            int targetedAnswers = 20;

            foreach(var ml in minilogs)
            {
                for(int i = ml.trials.Count - 1; i >= 0; i--)
                {
                    var t = ml.trials[i];

                    if(t == null || t.target == null || t.target.Length <= 1)
                    {
                        continue;
                    }

                    if (t.answerWasCorrect)
                    {
                        corrects++;
                    }

                    answers++;
                    

                    if (answers > targetedAnswers)
                    {
                        break;
                    }
                }

                if(answers > targetedAnswers)
                {
                    break;
                }
            }

            // Fewer than 20 answers are padded to 20, so thin history counts as low accuracy: 5
            // correct out of 5 gives 5/20 = 0.25.
            if(answers < targetedAnswers)
            {
                answers = targetedAnswers;
            }

            WordCorrectAnswerPercentage = (float)corrects / answers;
        }

		public override void EndAdaptation()
		{
			// Saves the per-length distractor counts without pushing them to the server.
			QuateVia.player.PlayerHandler.CurrentPlayer.progress.SetSetting(QuateVia.player.ProgressID.EkapeliAlkuWordAdaptationDistractorCount, distractorCount, QuateVia.player.DataChangeImportance.DoesNotTriggerSaveToServer);
		}

		public override void TrialFinished(QuateVia.ingame.TrialResult trialResult, int answerClickedTimes)
		{
			// A canceled trial changes no count, index or trial total.
			if (trialResult == TrialResult.Canceled)
			{
				return;
			}

            int distrCount = defaultDistractorCount;
            // TryGetValue writes 0 on a miss, so the default is assigned again.
            if (!distractorCount.TryGetValue(trial.firstTarget.PlainText.Length, out distrCount))
            {
                distrCount = defaultDistractorCount;
            }


            // First-try correct adds one distractor up to MaxDistractors; anything else removes
            // one down to 1; with 2 stored, a correct answer gives 3.
            if (trialResult == TrialResult.CorrectOnFirst)
            {
                distrCount++;
                if(distrCount > this.MaxDistractors)
                {
                    distrCount = MaxDistractors;
                }
            }
            else
            {
                distrCount--;
                if (distrCount < 1)
                {
                    distrCount = 1;
                }
            }

            distractorCount[trial.firstTarget.PlainText.Length] = distrCount;
            

            // The position moves on after a first-try correct answer, or after any answer when
            // continueOnWrong is set.
            if(trialResult == TrialResult.CorrectOnFirst || continueOnWrong)
            {
                index++;
                // The saved dictionary is reloaded so positions stored under other index names are
                // kept.
                var indexes = QuateVia.player.PlayerHandler.CurrentPlayer.progress.GetSetting<Dictionary<string, int>>(QuateVia.player.ProgressID.EkapeliAlkuWordAdaptationIndex, null);
                if(indexes == null)
                {
                    indexes = new Dictionary<string, int>();
                }

                indexes[indexName] = index;
                QuateVia.player.PlayerHandler.CurrentPlayer.progress.SetSetting(QuateVia.player.ProgressID.EkapeliAlkuWordAdaptationIndex, indexes, QuateVia.player.DataChangeImportance.Normal);
            }

            // With CountOnlyCorrectTrialsForLevelEnding only first-try correct answers use up a
            // trial.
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
		/// A line such as "kala, sala, tala" becomes target "kala" with distractors "sala" and
		/// "tala"; every field is trimmed.
		/// </summary>
		public override void SetContent(IList<string> contentIn)
		{
			content = new WordAdaptationWord[contentIn.Count];

			for (int i = 0; i < contentIn.Count; i++)
			{
				string[] s = contentIn[i].Split(new char[] {','});
				content[i] = new WordAdaptationWord();
				content[i].target = s[0].Trim();
				if (s.Length > 1) 
				{
					content[i].distractors = new string[s.Length - 1];
					for(int j=0;j<content[i].distractors.Length;j++)
						content[i].distractors[j] = s[j+1].Trim();
				}
			}
		}

		/// <summary>
		/// Lets GetNextTrialInternal shift words by PreferredTrialDifficulty.
		/// </summary>
		public override bool IsTrialDifficultySupported()
		{
			return true;
		}
	}
}
