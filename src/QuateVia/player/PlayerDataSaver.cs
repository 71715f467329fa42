namespace QuateVia.player
{
    /// <summary>Saves the current player's data and avatar look to disk.</summary>
    public class PlayerDataSaver
    {
        public static PlayerDataSaver Instance { get; } = new PlayerDataSaver();

        public void SaveToDisk()
        {
            Player player = PlayerHandler.CurrentPlayer;
            if (player == null) return;
            player.SaveLocalData();
            player.avatarSettings.SaveToDisk(player.avatarSettings.Serialize());
        }
    }
}
