/*
 * Dynamic object whose members live in a string dictionary; assigning any member name creates or
 * overwrites it.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace Fluid.Common
{
  public class DynamicDictionaryObject : DynamicObject
  {
    private readonly bool _allowUndefined;
    private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

    public DynamicDictionaryObject(bool allowUndefined = true) => this._allowUndefined = allowUndefined;

    public override IEnumerable<string> GetDynamicMemberNames() => this._values.Keys;

    /// <summary>
    /// A missing name reads as null when allowUndefined is set; otherwise returning false lets the
    /// dynamic binder fail the access.
    /// </summary>
    public override bool TryGetMember(GetMemberBinder binder, out object result) =>
      this._values.TryGetValue(binder.Name, out result) || this._allowUndefined;

    public override bool TrySetMember(SetMemberBinder binder, object value)
    {
      this._values[binder.Name] = value;
      return true;
    }
  }
}
