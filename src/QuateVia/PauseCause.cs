namespace QuateVia
{
    /// <summary>
    /// Why the game is paused; the game stays paused while any cause holds.
    /// </summary>
    public enum PauseCause
    {
        LogicPause,
        MenuPause
    }
}
