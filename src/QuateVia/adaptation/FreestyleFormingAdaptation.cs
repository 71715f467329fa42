/*
 * Runs freestyle forming trials from grouped item sets. SetContent drops groups with two or fewer
 * targets, names each kept group by its targets joined with '|', and starts at the first group
 * whose model items the optional checker reports as known. It uses itemKnownChecker, so
 * SetupAdaptation must run first for that choice to apply. GetNextTrialInternal serves a pending
 * repeat before a shuffled copy of the current group. TrialFinished uses readyForNewTrial to
 * decide between repeating and advancing.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuateVia;
using QuateVia.adaptation;
using QuateVia.ingame;

/// <summary>
/// Tells whether one model item counts as known for the trial with the given name.
/// </summary>
public interface IFreestyleItemKnownCheck
{
	bool IsKnown(string trialname, string item);
}
namespace QuateVia.adaptation
{
	public class FreestyleFormingAdaptation : AdaptationBase
	{
		public enum AdaptationParams
		{
			[Template(typeof(IFreestyleItemKnownCheck))]
			itemKnownChecker,
		}
		private List<string> trialNames;
		private List<List<TrialItem>> itemSets;
		private int trialsLeft = 0;
		private Trial previousTrial = null;
		private Trial forcedNextTrial = null;
		private int trialIndex = 0;
		/// <summary>
		/// Set from outside; TrialFinished reads it and clears it once it is true.
		/// </summary>
		public bool readyForNewTrial { get; set; }
		public IFreestyleItemKnownCheck itemKnownChecker;
		
		public FreestyleFormingAdaptation()
		{
		}
		public override void SetupAdaptation()
		{
			// -1 means no fixed count, so GetTrialsLeft reports the remaining sets instead.
			trialsLeft = -1; // infinite
			itemKnownChecker = (IFreestyleItemKnownCheck)levelSettings.adaptationSettings.GetAdaptationParam<object>(AdaptationParams.itemKnownChecker, null);
		}

		public override void TrialFinished(TrialResult trialResult, int answerClickedTimes)
		{
			// When not ready, the same trial object is queued again; a canceled trial is queued as
			// a clone.
			if (!readyForNewTrial)
			{
				this.forcedNextTrial = this.previousTrial;
				// retry the same trial again
				return;
			}
			readyForNewTrial = false;
			if (trialResult == TrialResult.Canceled)
			{
				this.forcedNextTrial = this.previousTrial.Clone();
				return;
			}
			else
			{
				trialIndex++;
				if (trialsLeft > 0)
				{
					this.trialsLeft--;
				}
			}

		}
		public override int GetTrialsLeft(bool includePracticeTrials = true)
		{
			if (trialsLeft >= 0)
				return trialsLeft;

			// With no fixed count, reports the sets from the current one on plus any pending repeat.
			int left = this.itemSets.Count - this.trialIndex;
			if (this.forcedNextTrial != null)
				left++;

			if (includePracticeTrials)
			{
				return left;
			}
			else
			{
				// Practice trials are removed from the count, floored at 0.
				int practiceTrials = this.levelSettings.adaptationSettings.practiceTrialsInBeginning;
				return Mathf.Max(0,left - practiceTrials);
			}
		}

		public override Trial GetNextTrialInternal()
		{
			if (this.forcedNextTrial != null)
			{
				if (forcedNextTrial.practiceTrial)
				{
					trialsShown--;
				}
				Trial ret = forcedNextTrial;
				this.forcedNextTrial = null;
				return ret;
			}
			// Returns null once the sets run out or the trial count reaches 0.
			if (this.trialIndex < this.itemSets.Count && this.trialsLeft != 0)
			{
				Trial t = new Trial();
				// Shuffling a copy leaves the stored set in order.
				IList<TrialItem> items = new List<TrialItem>(this.itemSets[this.trialIndex]);
				items.Shuffle();
				t.AddItems(items);
				t.trialName = this.trialNames[this.trialIndex];
				t.ItemCase = GetItemCase();
				var targetlist = t.GetTargets();
				if (targetlist.Count > 0)
				{
					// A trial with more than one target becomes multiple choice.
					t.IsMultipleChoice = targetlist.Count > 1;
				}
				previousTrial = t;
				return t;
			}
			return null;
		}
		public override void SetContent(IList<string> content)
		{
			itemSets = this.ParseGroupedSets(content);
			this.trialNames = new List<string>(this.itemSets.Count);
			// -1 marks that no starting set has been chosen yet.
			this.trialIndex = -1;
			for (int i = 0; i < itemSets.Count; i++)
			{
				List<TrialItem> set = this.itemSets[i];
				if (set.Count == 0)
				{
					// Stepping i back keeps the loop on the set that moved into this slot.
					this.itemSets.RemoveAt(i);
					i--;
					Debug.LogError("no items in group in level " + this.level.FullName);
					continue;
				}
				else
				{
					bool canChangeTrialIndex = true;
					int targetcount = 0;
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					for (int x = 0; x < set.Count; x++)
					{
						TrialItem item = set[x];
						if (item.isTarget)
						{
							targetcount++;
							// Targets become selection items and all other items become models.
							item.itemType = ItemType.SELECTION;
							if (sb.Length > 0)
							{
								sb.Append('|');
							}
							sb.Append(item.PlainText);
						}
					}
					
					// A group needs at least three targets to be kept.
					if (targetcount <= 2)
					{
						Debug.LogError("Not enough target items in group in level " + this.level.FullName);
						this.itemSets.RemoveAt(i);
						i--;
						continue;
					}
					// Targets "a", "b" and "c" give the name "a|b|c"; names are added only for
					// kept sets, so trialNames stays aligned with itemSets.
					string trialname = sb.ToString();
					this.trialNames.Add(trialname);
					
					for (int x = 0; x < set.Count; x++)
					{
						TrialItem item = set[x];
						if (!item.isTarget)
						{
							item.itemType = ItemType.MODEL;
							if (this.itemKnownChecker != null && canChangeTrialIndex && this.trialIndex < 0)
							{
								// Brackets are stripped before the checker sees the item text.
								string itemText = item.PlainText.Replace("[", string.Empty).Replace("]", string.Empty);
								if (!this.itemKnownChecker.IsKnown(trialname, itemText))
								{
									canChangeTrialIndex = false;
								}
							}
						}
					}
					if (canChangeTrialIndex && this.trialIndex < 0)
					{
						this.trialIndex = i;
					}
				}
				
			}

			// Falls back to the first set when no set qualifies.
			if (this.trialIndex < 0)
			{
				this.trialIndex = 0;
			}
		}
	}
}
