namespace QuateVia.player.alerts
{
    /// <summary>Alerts of too little time played on levels.</summary>
    public class LevelTimeAlertProcessor : IPlayerDataListener
    {
    }
}
