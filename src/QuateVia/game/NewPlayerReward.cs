namespace QuateVia.game
{
    /// <summary>What a new player gets: coins and a treasure prefab.</summary>
    public class NewPlayerReward
    {
        public int coins;
        public string prefabName;

        public NewPlayerReward(int coins, string prefabName)
        {
            this.coins = coins;
            this.prefabName = prefabName;
        }
    }
}
