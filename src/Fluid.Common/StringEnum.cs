/*
 * Lists the values of T's public static string fields, read once by reflection on first access and
 * cached for later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fluid.Common
{
  public class StringEnum<T>
  {
    private static string[] _all;

    public static string[] All => StringEnum<T>._all ?? (StringEnum<T>._all = TypeExtension.GetPublicStaticFields(typeof (T)).Where(p => p.FieldType == typeof (string)).Select(f => f.GetValue(null)).Cast<string>().ToArray());
  }
}
