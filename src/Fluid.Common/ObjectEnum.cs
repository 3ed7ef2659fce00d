/*
 * Enumerates the instances of T exposed as public static fields, and each closed type T keeps its
 * own cached state. Initialize<C> can point the lookup at a subclass C and runs the non-public
 * static Initialize methods along C's hierarchy. It must run before All is first read, because All
 * caches its array on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fluid.Common
{
  public abstract class ObjectEnum<T>
  {
    private static Type _concreteType = typeof (T);
    private static bool _initialized;
    private static Type _baseType;
    private static T[] _all;
    private static T[] _nothing;

    /// <summary>
    /// Fields declared in shallower types come first, so base-class values precede derived ones;
    /// values are read once and cached.
    /// </summary>
    public static T[] All => ObjectEnum<T>._all ?? (ObjectEnum<T>._all = TypeExtension.GetPublicStaticFields(ObjectEnum<T>._concreteType)
      .Where(f => typeof (T).GetTypeInfo().IsAssignableFrom(f.FieldType.GetTypeInfo()))
      .OrderBy(f => ObjectEnum<T>.GetInheritanceDepth(f.DeclaringType))
      .Select(p => p.GetValue(null))
      .Cast<T>().ToArray());

    /// <summary>
    /// Not cached; takes only fields declared by TDownTo or its base types.
    /// </summary>
    public static T[] AllDownTo<TDownTo>() => TypeExtension.GetPublicStaticFields(typeof (TDownTo)).Where(f => f.DeclaringType.GetTypeInfo().IsAssignableFrom(typeof (TDownTo).GetTypeInfo()) && typeof (T).GetTypeInfo().IsAssignableFrom(f.FieldType.GetTypeInfo())).OrderBy(f => ObjectEnum<T>.GetInheritanceDepth(f.DeclaringType)).Select(p => p.GetValue(null)).Cast<T>().ToArray();
    public static T[] AllDeclaredBy<TOwner>() => TypeExtension.GetPublicStaticFields(typeof (TOwner)).Where(f => typeof (T).GetTypeInfo().IsAssignableFrom(f.FieldType.GetTypeInfo())).Select(p => p.GetValue(null)).Cast<T>().ToArray();

    public static T[] Nothing => ObjectEnum<T>._nothing ?? (ObjectEnum<T>._nothing = new T[0]);

    public Type ConcreteType => ObjectEnum<T>._concreteType;

    public Type BaseType => ObjectEnum<T>._baseType;

    public static void Initialize<C>() where C : ObjectEnum<T>
    {
      if (ObjectEnum<T>._initialized)
        return;
      ObjectEnum<T>._initialized = true;
      if (ObjectEnum<T>._all != null)
        throw new InvalidOperationException("Cannot initialize StrongEnum after 'All' property has been accessed.");
      ObjectEnum<T>._concreteType = typeof (C);
      ObjectEnum<T>.InitializeInternal(typeof (C));
    }

    private static void InitializeInternal(Type type)
    {
      TypeInfo typeInfo = type.GetTypeInfo();
      if (typeInfo.BaseType != null)
      {
        // Recursing before the invoke below runs base-class Initialize methods before derived
        // ones; because each frame assigns after its base's frame, _baseType ends as the most
        // derived type whose base is generic.
        ObjectEnum<T>.InitializeInternal(typeInfo.BaseType);
        if (typeInfo.BaseType.GetTypeInfo().IsGenericType)
          ObjectEnum<T>._baseType = type;
      }
      type.GetRuntimeMethods().FirstOrDefault(m => m.Name == "Initialize" && m.IsStatic && !m.IsPublic)?.Invoke(null, null);
    }

    private static int GetInheritanceDepth(Type type)
    {
      TypeInfo typeInfo = type.GetTypeInfo();
      return typeInfo.BaseType == null ? 0 : ObjectEnum<T>.GetInheritanceDepth(typeInfo.BaseType) + 1;
    }
  }
}
