namespace QuateVia.game
{
    /// <summary>
    /// What this run of the game was started with.
    /// </summary>
    public class LaunchConfig
    {
        public static LaunchConfig Instance { get; set; }

        public GameID gameID;

        public LaunchConfig(GameID gameID)
        {
            this.gameID = gameID;
        }
    }
}
