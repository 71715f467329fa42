namespace QuateVia.adaptation
{
    /// <summary>
    /// Only the parameter keys of an adaptation this code does not hold.
    /// </summary>
    public class GroupedSetsAdaptation
    {
        public enum AdaptationParams
        {
            [Template(typeof(bool))]
            fixedOrder,
            [Template(typeof(bool))]
            fixedOrderItems,
            [Template(typeof(bool))]
            repeatFailedPracticeTrials,
            [Template(typeof(bool))]
            noItemSounds,
            [Template(typeof(int))]
            itemOccurs,
        }
    }
}
