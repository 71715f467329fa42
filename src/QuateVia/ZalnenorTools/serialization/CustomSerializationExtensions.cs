/*
 * Maps each supported CustomSerializationType value to the C# type that is used for it.
 */
using System;

namespace QuateVia.ZalnenorTools.serialization
{
    //SaveDataSerializer: CustomSerializationType to C# type
    public static class CustomSerializationExtensions
    {
        public static Type GetClass(CustomSerializationType type)
        {
            switch (type)
            {
                case CustomSerializationType.MAP_LEVEL_HISTORY:
                    return typeof(levelselector.map.MapLevelProgress);
                case CustomSerializationType.GRID_COORDINATE:
                    return typeof(global::Grid.Coordinate);
                default:
                    // Any value without a case throws NotImplementedException naming that value,
                    // instead of returning null.
                    throw new NotImplementedException(string.Format("CustomSerializationType {0} not supported", type));
            }
        }
    }
}
