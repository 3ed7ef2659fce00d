/*
 * Static service locator that forwards every lookup to delegates supplied through Initialize. Each
 * public method checks only the delegate it needs and throws InvalidOperationException when that
 * one is null, so Initialize must run before any lookup, and passing null for one delegate
 * disables just that feature. Calling Initialize again replaces all four delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fluid.Common
{
  public static class GlobalContainer
  {
    private static bool s_isInitialized;
    private static Func<Type, object> s_getInstance;
    private static Func<Type, IEnumerable<object>> s_getInstances;
    private static Func<Type, Type, object, object> s_getInstanceWithExtraDependency;
    private static Action<Type, object> s_injectProperties;

    /// <summary>
    /// getInstanceWithExtraDependency is not called here; With hands it to each DependencyOverride
    /// together with the override type and instance.
    /// </summary>
    public static void Initialize(
      Func<Type, object> getInstance,
      Func<Type, IEnumerable<object>> getInstances,
      Func<Type, Type, object, object> getInstanceWithExtraDependency,
      Action<Type, object> injectProperties)
    {
      GlobalContainer.s_getInstance = getInstance;
      GlobalContainer.s_getInstances = getInstances;
      GlobalContainer.s_getInstanceWithExtraDependency = getInstanceWithExtraDependency;
      GlobalContainer.s_injectProperties = injectProperties;
      GlobalContainer.s_isInitialized = true;
    }

    public static T GetInstance<T>()
    {
      GlobalContainer.AssertThatGetInstanceFuncIsNotNull();
      return (T) GlobalContainer.s_getInstance(typeof (T));
    }

    public static object GetInstance(Type type)
    {
      GlobalContainer.AssertThatGetInstanceFuncIsNotNull();
      return GlobalContainer.s_getInstance(type);
    }

    public static IEnumerable<T> GetInstances<T>()
    {
      GlobalContainer.AssertThatGetInstancesFuncIsNotNull();
      // Cast is deferred, so an element that is not a T throws only when the sequence is
      // enumerated.
      return GlobalContainer.s_getInstances(typeof (T)).Cast<T>();
    }

    public static IEnumerable<object> GetInstances(Type type)
    {
      GlobalContainer.AssertThatGetInstancesFuncIsNotNull();
      return GlobalContainer.s_getInstances(type);
    }

    /// <summary>
    /// The type passed on is the compile-time T, not the argument's runtime type; use the Type
    /// overload to choose it explicitly.
    /// </summary>
    public static DependencyOverride With<T>(T dependencyOverride)
    {
      GlobalContainer.AssertThatWithFuncIsNotNull();
      return new DependencyOverride(GlobalContainer.s_getInstanceWithExtraDependency, typeof (T),
        dependencyOverride);
    }

    public static DependencyOverride With(Type dependencyType, object dependencyInstance)
    {
      GlobalContainer.AssertThatWithFuncIsNotNull();
      return new DependencyOverride(GlobalContainer.s_getInstanceWithExtraDependency, dependencyType,
        dependencyInstance);
    }

    public static void InjectProperties(object obj)
    {
      GlobalContainer.AssertThatInjectPropertiesActionIsNotNull();
      // Uses the runtime type of obj, so a null obj throws NullReferenceException before the
      // delegate runs.
      GlobalContainer.s_injectProperties(obj.GetType(), obj);
    }

    private static void AssertThatGetInstanceFuncIsNotNull()
    {
      if (GlobalContainer.s_getInstance == null)
        throw new InvalidOperationException("GlobalContainer is not initialized!");
    }

    private static void AssertThatGetInstancesFuncIsNotNull()
    {
      if (GlobalContainer.s_getInstances == null)
        throw new InvalidOperationException("GlobalContainer is not initialized!");
    }

    private static void AssertThatWithFuncIsNotNull()
    {
      if (GlobalContainer.s_getInstanceWithExtraDependency == null)
        throw new InvalidOperationException("GlobalContainer is not initialized!");
    }

    private static void AssertThatInjectPropertiesActionIsNotNull()
    {
      if (GlobalContainer.s_injectProperties == null)
        throw new InvalidOperationException("GlobalContainer is not initialized!");
    }
  }
}
