namespace QuateVia.player
{
    /// <summary>Something that follows players' data through the PlayerDataProcessor.</summary>
    public interface IPlayerDataListener
    {
    }
}
