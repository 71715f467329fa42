namespace QuateVia.adaptation
{
    /// <summary>
    /// Only the parameter keys of an adaptation this code does not hold.
    /// </summary>
    public class PseudoRandomAdaptation
    {
        public enum AdaptationParams
        {
            [Template(typeof(int))]
            itemOccurs,
        }
    }
}
