namespace QuateVia.adaptation.dimension
{
    /// <summary>What a player must know before content is shown.</summary>
    public enum RequirementType
    {
        knowsCharacters
    }
}
