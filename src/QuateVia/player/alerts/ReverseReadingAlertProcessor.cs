namespace QuateVia.player.alerts
{
    /// <summary>Alerts of reading letters in reverse order.</summary>
    public class ReverseReadingAlertProcessor : IPlayerDataListener
    {
    }
}
