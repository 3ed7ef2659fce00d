/*
 * Appends each item of a sequence to a Collection in enumeration order, one Add call per item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Fluid.Common
{
  [Obsolete("Use Fluid.Common.Bare.Extensions.ICollectionExtensions instead")]
  public static class CollectionExtension
  {
    public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> enumerable)
    {
      foreach (T item in enumerable)
        collection.Add(item);
    }
  }
}
