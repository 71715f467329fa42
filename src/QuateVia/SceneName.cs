namespace QuateVia
{
    /// <summary>
    /// The module scenes; the member name is the scene's name.
    /// </summary>
    public enum SceneName
    {
        Login,
        PlayerSelector,
        Menu,
        Learning,
        PC_Creation1,
        TempleGame,
        PictureLocationGame,
        PictureMatchingGame,
        FireworksReward,
        /// <summary>The shop, where cards are bought with coins.</summary>
        Shop
    }
}
