namespace QuateVia.player
{
    /// <summary>
    /// Player data kept in a file of its own, saved on each change. A change of Normal importance
    /// also leaves the current player's data to be sent to the server.
    /// </summary>
    public abstract class ChangeablePlayerData
    {
        public abstract long PlayerID { get; set; }

        public abstract byte[] Serialize();

        public abstract void SaveToDisk(byte[] bytes);

        protected void Changed(DataChangeImportance importance)
        {
            Player current = PlayerHandler.CurrentPlayer;
            if (importance == DataChangeImportance.Normal && current != null && current.playerID == PlayerID)
                current.unsynchedGameData = true;
            SaveToDisk(Serialize());
        }
    }
}
