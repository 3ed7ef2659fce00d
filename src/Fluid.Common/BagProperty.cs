/*
 * Typed keys for Bag: each instance carries a name and a default, and its accessors cast the
 * stored object back to T.
 */
using System;
using System.Runtime.CompilerServices;

namespace Fluid.Common
{
  public class BagProperty
  {
    public object DefaultValue { get; protected set; }
  }

  public class BagProperty<T> : BagProperty
  {
    public string Name { get; private set; }

    public Type Type => typeof (T);

    public BagProperty(string name, T defaultValue)
    {
      this.Name = name;
      this.DefaultValue = defaultValue;
    }

    /// <summary>
    /// A value stored through the untyped Bag.SetValue with another type makes this cast throw.
    /// </summary>
    public T Get(Bag bag) => (T) bag.GetValue(this);

    public void Set(Bag bag, T value) => bag.SetValue(this, value);

    public void Clear(Bag bag) => bag.ClearValue(this);

    public bool HasValue(Bag bag) => bag.HasValue(this);
  }
}
