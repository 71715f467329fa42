namespace QuateVia.adaptation
{
    /// <summary>
    /// Only the parameter keys of an adaptation this code does not hold.
    /// </summary>
    public class WordFormingAdaptation
    {
        public enum AdaptationParams
        {
            [Template(typeof(bool))]
            fixedOrder,
            [Template(typeof(bool))]
            playItemSounds,
            [Template(typeof(int))]
            tries,
        }
    }
}
