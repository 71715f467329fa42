/*
 * Byte-sized tags numbered 0 to 3, with Deleted as the zero value.
 */
namespace QuateVia.map.serialization
{
    public enum MapObjectType : byte
    {
        Deleted         = 0,
        Identifiable    = 1,
        Saveable        = 2,
        Dynamic         = 3
    }
}
