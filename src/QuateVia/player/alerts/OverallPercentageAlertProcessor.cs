namespace QuateVia.player.alerts
{
    /// <summary>Alerts of a low overall correct percentage.</summary>
    public class OverallPercentageAlertProcessor : IPlayerDataListener
    {
    }
}
