namespace QuateVia.game
{
    /// <summary>How a player's PIN is asked.</summary>
    public enum PINType
    {
        Default,
        HousePassCode
    }
}
