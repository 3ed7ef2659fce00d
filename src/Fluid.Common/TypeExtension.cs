/*
 * Reflection helpers for listing public static fields and for testing whether a property carries
 * an attribute.
 */
using System;
using System.Reflection;

namespace Fluid.Common
{
    public static class TypeExtension
    {
        public static FieldInfo[] GetPublicStaticFields(Type type)
        {
            // FlattenHierarchy adds the public static fields declared on base classes as well.
            return type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        }

        public static bool HasAttribute<TAttribute>(this PropertyInfo property) where TAttribute : Attribute
        {
            return property.GetCustomAttribute<TAttribute>() != null;
        }
    }
}
