using System.Collections.Generic;
using QuateVia.player;

namespace QuateVia.adaptation.dimension
{
    /// <summary>
    /// A named trigger reached through the knowledge of one content type: by its easy share
    /// (easyLimit; -1 for none) or by the count of known content (knownLimit; -1 for none). When
    /// reached, it is stored in the player's progress and its listeners run.
    /// </summary>
    public class DimensionTrigger
    {
        public readonly string name;
        public readonly ContentType contentType;
        public readonly float easyLimit;
        public readonly int knownLimit;
        /// <summary>Levels opened by this trigger.</summary>
        public readonly string[] levelNames;

        readonly List<DefaultDelegate> enabledListeners = new List<DefaultDelegate>();

        public DimensionTrigger(string name, ContentType contentType, float easyLimit, int knownLimit, params string[] levelNames)
        {
            this.name = name;
            this.contentType = contentType;
            this.easyLimit = easyLimit;
            this.knownLimit = knownLimit;
            this.levelNames = levelNames;
        }

        public void AddTriggerEnabledListener(DefaultDelegate listener)
        {
            enabledListeners.Add(listener);
        }

        /// <summary>Marks the trigger reached in the progress and runs its listeners once.</summary>
        public void Enable(PlayerProgress progress)
        {
            if (progress.CheckAdaptationTriggers(new[] { name })) return;
            progress.AddRangeToList(ProgressID.adaptationTrigger, new[] { name });
            foreach (DefaultDelegate listener in enabledListeners) listener();
        }
    }
}
