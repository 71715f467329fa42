namespace QuateVia.player.alerts
{
    /// <summary>Alerts of trouble hearing sound durations.</summary>
    public class AuditoryDurationAlertProcessor : IPlayerDataListener
    {
    }
}
