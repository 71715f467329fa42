using System.Collections.Generic;

namespace QuateVia.adaptation.dimension
{
    /// <summary>
    /// The content dimensions of a profile: the triggers that open new content, the limits that
    /// hold it back until a trigger is reached, and the least chance of each content type.
    /// </summary>
    public class DimensionSettings
    {
        public RequirementType generalDimensionContentRequirement;
        public bool generalDimensionShowLearnedLetters;
        public float generalDimensionLettersOnlyLimit;
        public readonly Dictionary<ContentType, float> minContentChance = new Dictionary<ContentType, float>();
        public readonly List<DimensionTrigger> triggers = new List<DimensionTrigger>();
        public readonly List<DimensionLimit> limits = new List<DimensionLimit>();

        public void SetMinContentChance(ContentType type, float chance)
        {
            minContentChance[type] = chance;
        }

        public void AddDimensionTrigger(DimensionTrigger trigger)
        {
            triggers.Add(trigger);
        }

        public void AddDimensionLimit(DimensionLimit limit)
        {
            limits.Add(limit);
        }
    }
}
