namespace QuateVia.levels
{
    /// <summary>
    /// Level settings shared by the modules' scenes.
    /// </summary>
    public static class GameLevelSettings
    {
        /// <summary>What a module shows behind its trials: the template background picture.</summary>
        public enum BackgroundScenes
        {
            Template,
        }
    }
}
