namespace QuateVia.ingame.laddergame
{
    /// <summary>
    /// Only the parameter keys of a module this code does not hold.
    /// </summary>
    public class LadderGame
    {
        public enum ModuleParams
        {
            [Template(typeof(bool))]
            ClassicLadderGame,
        }
    }
}
