/*
 * Looks up a key, returning the supplied fallback, or the type default, when it is absent.
 */
using System.Collections.Generic;

namespace Fluid.Common
{
  public static class DictionaryExtensions
  {
    public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key,
      TValue defaultValue = default) => !dictionary.TryGetValue(key, out TValue value) ? defaultValue : value;
  }
}
