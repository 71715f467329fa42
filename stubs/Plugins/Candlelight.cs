// Stand-in for the Candlelight inspector plug-in: its attribute only, which changes nothing at run time.
using System;

namespace Candlelight
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PropertyBackingFieldAttribute : Attribute
    {
        public PropertyBackingFieldAttribute(string propertyName) { }
        public PropertyBackingFieldAttribute(string propertyName, Type overrideAttributeType, params object[] arguments) { }
    }
}
