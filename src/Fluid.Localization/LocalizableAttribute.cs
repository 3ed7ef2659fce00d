using System;

namespace Fluid.Localization
{
    /// <summary>
    /// Identifies a data transfer object's property as being localizable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LocalizableAttribute : Attribute
    {
    }
}
