namespace QuateVia.adaptation
{
    /// <summary>How item texts are cased.</summary>
    public enum ItemCase
    {
        Lower,
        LowerSyllablelines,
        LowerCapitalized
    }
}
