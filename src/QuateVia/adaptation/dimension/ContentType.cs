namespace QuateVia.adaptation.dimension
{
    /// <summary>The kinds of content, each a dimension of the player's knowledge.</summary>
    public enum ContentType
    {
        Letters,
        Syllables,
        Words
    }
}
