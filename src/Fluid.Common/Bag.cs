/*
 * Stores per-instance values keyed by BagProperty objects, falling back to the property's default
 * when nothing has been set.
 */
using System.Collections.Generic;

namespace Fluid.Common
{
  public class Bag
  {
    private readonly Dictionary<BagProperty, object> _values = new Dictionary<BagProperty, object>();

    public object GetValue(BagProperty property)
    {
      object value;
      // An absent key yields the default, while HasValue still tells an explicitly stored value
      // apart from it.
      if (!this._values.TryGetValue(property, out value))
        return property.DefaultValue;
      return value;
    }

    public void SetValue(BagProperty property, object value) => this._values[property] = value;

    public void ClearValue(BagProperty property) => this._values.Remove(property);

    public bool HasValue(BagProperty property) => this._values.ContainsKey(property);
  }
}
