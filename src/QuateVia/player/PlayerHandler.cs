namespace QuateVia.player
{
    /// <summary>
    /// The players: the one playing now, loading a saved one, and the test player.
    /// </summary>
    public static class PlayerHandler
    {
        /// <summary>The test player lives in memory only.</summary>
        public const long TestPlayerID = -1;

        public static Player CurrentPlayer { get; set; }

        public static Player LoadPlayer(long playerID)
        {
            var player = new Player(playerID);
            player.LoadLocalData();
            return player;
        }

        /// <summary>Makes a fresh test player the current player.</summary>
        public static void SetTestPlayer()
        {
            CurrentPlayer = new Player(TestPlayerID) { playerName = "Test" };
        }
    }
}
