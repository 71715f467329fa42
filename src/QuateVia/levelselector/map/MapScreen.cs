namespace QuateVia.levelselector.map
{
    /// <summary>The map module, where the avatar walks between the levels.</summary>
    public class MapScreen : GameModule
    {
        /// <summary>True while the avatar walks the map as a giant.</summary>
        public bool GiantMode { get; set; }
    }
}
