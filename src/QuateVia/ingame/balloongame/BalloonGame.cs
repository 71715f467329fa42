namespace QuateVia.ingame.balloongame
{
    /// <summary>
    /// Only the parameter keys of a module this code does not hold.
    /// </summary>
    public class BalloonGame
    {
        public enum ModuleParams
        {
            [Template(typeof(bool))]
            RegenerateBalloons,
        }
    }
}
