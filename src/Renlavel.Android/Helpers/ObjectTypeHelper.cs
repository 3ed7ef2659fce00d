/*
 * Reads a Java object's public "Instance" property by reflection, giving null when the property is
 * absent or its value isn't a T.
 */
using System.Reflection;

namespace Renlavel.Android.Helpers
{
    public static class ObjectTypeHelper
    {
        public static T Cast<T>(this Java.Lang.Object javaObject) where T : class
        {
            PropertyInfo propInfo = javaObject.GetType().GetProperty("Instance");
            return propInfo?.GetValue(javaObject, null) as T;
        }
    }
}
