/*
 * Turns a property lambda such as x => x.Name into reflection-based getter and setter delegates
 * bound to that property.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Fluid.Common
{
  public class PropertyAccessExpressionInfo<T, U>
  {
    public Func<T, U> Getter { get; set; }

    public Action<T, U> Setter { get; set; }

    public PropertyInfo PropertyInfo { get; set; }
  }

  public static class ExpressionExtension
  {
    public static PropertyAccessExpressionInfo<T, U> GetPropertyAccessExpressionInfo<T, U>(
      this Expression<Func<T, U>> expression)
    {
      // The body must be a direct property access; a conversion, method call or field access makes
      // these casts throw.
      PropertyInfo propertyInfo = (PropertyInfo) ((MemberExpression) expression.Body).Member;
      return new PropertyAccessExpressionInfo<T, U>()
      {
        Getter = t => (U) propertyInfo.GetValue(t, null),
        Setter = (t, u) => propertyInfo.SetValue(t, u, null),
        PropertyInfo = propertyInfo
      };
    }
  }
}
