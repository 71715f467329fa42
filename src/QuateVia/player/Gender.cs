namespace QuateVia.player
{
    /// <summary>A player's gender; saved as a byte.</summary>
    public enum Gender : byte
    {
        boy,
        girl
    }
}
