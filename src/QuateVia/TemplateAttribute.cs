/*
 * Attaches a Type to a field and keeps it in the settable ValueType property.
 */
using System;

namespace QuateVia
{
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class TemplateAttribute : Attribute
    {
        public TemplateAttribute(Type type)
        {
            ValueType = type;
        }
        public Type ValueType { get; set; }
    }
}
