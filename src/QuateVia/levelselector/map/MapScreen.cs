namespace QuateVia.levelselector.map
{
    /// <summary>The map module, where the avatar walks between the levels.</summary>
    public class MapScreen : GameModule
    {
        public LevelCreator levelCreator;

        /// <summary>True while the avatar walks the map as a giant.</summary>
        public bool GiantMode { get; set; }

        /// <summary>False while a sequence such as the fireworks keeps the map's clicks off.</summary>
        public bool EnableInputs { get; set; } = true;

        /// <summary>A card the player chose to use on the map, waiting for the map to use it.</summary>
        public static Card UseCardQueue { get; set; }
    }
}
