namespace QuateVia.ingame
{
    /// <summary>
    /// Only the parameter keys of a module this code does not hold.
    /// </summary>
    public class BaseWritingGame
    {
        public enum ModuleParams
        {
            [Template(typeof(bool))]
            lockCorrectWordParts,
        }
    }
}
