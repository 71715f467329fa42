/*
 * Serves a story demo as a fixed sequence of trials, one pre-grouped set of items per trial.
 * SetContent has to run before GetNextTrialInternal because it is what fills groupedSets, and it
 * also prepares every item's sound and marks placeholder items as models. Each later call consumes
 * the front group, so the sets are shown once each, in parsed order, until none remain.
 */
using QuateVia.ingame;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuateVia.adaptation
{
    public class StoryDemoAdaptation : AdaptationBase
    {
        private List<List<TrialItem>> groupedSets;
        
        public StoryDemoAdaptation()
        {
            
        }

        public override Trial GetNextTrialInternal()
        {
            // Once every group has been handed out, the caller gets null instead of a trial.
            if (groupedSets.Count <= 0)
            {
                return null;
            }

            Trial trial = new Trial();

            // Taking index 0 and then removing it keeps the groups in their parsed order; with
            // three groups, the fourth call hits the empty check.
            var items = groupedSets[0];
            groupedSets.RemoveAt(0);

            trial.AddItems(items);

            return trial;
        }

        public override void SetContent(IList<string> content)
        {
            groupedSets = ParseGroupedSets(content);
            foreach (var group in groupedSets)
            {
                foreach (var item in group)
                {
                    item.InitItemSound(true);

                    // An item whose rich text is exactly "--" is switched to the MODEL type.
                    if (item.RichText == "--")
                    {
                        item.itemType = ItemType.MODEL;
                    }
                }
            }
        }

        public override void SetupAdaptation()
        { 
            
        }

        public override int GetTrialsLeft(bool includePracticeTrials = true)
        {
            return 0;
        }

        public override void TrialFinished(TrialResult trialResult, int answerClickedTimes)
        {
        }
    }
}
