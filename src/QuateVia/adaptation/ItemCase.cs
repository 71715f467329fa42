namespace QuateVia.adaptation
{
    /// <summary>How item texts are cased.</summary>
    public enum ItemCase
    {
        Lower,
        LowerSyllablelines,
        LowerCapitalized,
        CapitalCase,
        GivenCase,
        IdentifyByCharacter,
        LowerAndUpperTogether,
        /// <summary>
        /// Items written in lower case: the same case as Lower.
        /// </summary>
        LowerCase = Lower
    }
}
