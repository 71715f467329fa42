namespace QuateVia.adaptation
{
    /// <summary>
    /// Only the parameter keys of an adaptation this code does not hold.
    /// </summary>
    public class SentenceFormingAdaptation
    {
        public enum AdaptationParams
        {
            [Template(typeof(bool))]
            fixedOrder,
            [Template(typeof(int))]
            tries,
        }
    }
}
