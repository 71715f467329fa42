namespace QuateVia.ui
{
    /// <summary>
    /// The game's UI state shared by the modules.
    /// </summary>
    public static class GUIHandler
    {
        /// <summary>True while the UI's buttons are disabled (e.g. during a module switch).</summary>
        public static bool DisabledUIObjects { get; set; }
    }
}
