using System.Collections.Generic;

namespace QuateVia.adaptation
{
    /// <summary>
    /// One task of a level: the items the module shows, the targets among them marked isTarget.
    /// </summary>
    public class Trial
    {
        public List<TrialItem> Items = new List<TrialItem>();
        /// <summary>
        /// Set by AdaptationBase.GetNextTrial for the level's first practiceTrialsInBeginning trials.
        /// </summary>
        public bool practiceTrial;
        public string trialName;
        public ItemCase ItemCase { get; set; }
        public bool IsMultipleChoice { get; set; }
        /// <summary>
        /// Written instruction shown for the trial; null when the module words it itself.
        /// </summary>
        public string TextInstruction { get; set; }

        /// <summary>
        /// The first item marked as a target (the same instance as in Items), or null.
        /// </summary>
        public TrialItem firstTarget
        {
            get { return Items.Find(item => item.isTarget); }
        }

        public void AddItem(TrialItem item)
        {
            Items.Add(item);
        }

        public void AddItems(IEnumerable<TrialItem> items)
        {
            Items.AddRange(items);
        }

        public List<TrialItem> GetTargets()
        {
            return Items.FindAll(item => item.isTarget);
        }

        /// <summary>
        /// A copy with copies of the items, so a repeated trial starts fresh.
        /// </summary>
        public Trial Clone()
        {
            Trial copy = (Trial)MemberwiseClone();
            copy.Items = Items.ConvertAll(item => item.Clone());
            return copy;
        }
    }
}
