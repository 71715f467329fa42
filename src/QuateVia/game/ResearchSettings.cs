namespace QuateVia.game
{
    /// <summary>Settings of research use.</summary>
    public class ResearchSettings
    {
        /// <summary>Extra activity time allowed after the minimum, in seconds.</summary>
        public float limitExtraActivitySeconds;
        /// <summary>Whether the profiles are exported when the game exits.</summary>
        public bool automaticProfileExport;
    }
}
