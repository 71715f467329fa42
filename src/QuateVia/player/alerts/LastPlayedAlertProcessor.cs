namespace QuateVia.player.alerts
{
    /// <summary>Alerts of a player not played for long.</summary>
    public class LastPlayedAlertProcessor : IPlayerDataListener
    {
    }
}
