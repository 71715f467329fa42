/*
 * Enumerates five level selector kinds, numbered implicitly 0 through 4 in declaration order.
 */
namespace QuateVia.level
{
    public enum LevelSelectorType
    {
        LIST,
        MAP,
        STARS,
        DESK,
        ISLANDS
    }
}
