namespace QuateVia.adaptation
{
    /// <summary>
    /// Only the parameter keys of an adaptation this code does not hold.
    /// </summary>
    public class LetterSoundTestAdaptation
    {
        public enum AdaptationParams
        {
            [Template(typeof(bool))]
            storeKnowledge,
            [Template(typeof(bool))]
            shuffle,
        }
    }
}
