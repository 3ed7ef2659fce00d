/*
 * A setting kind carries a default value and the choices offered for it; each choice pairs a key
 * with the string stored as the setting's value.
 */
using System.Collections.Generic;
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class SettingSemantic : IdObjectEnum<SettingSemantic>
    {
        public string DefaultValue { get; }
        /// <summary>
        /// The list is stored as given, not copied, so later changes made through the caller's
        /// reference show up here.
        /// </summary>
        public List<SettingChoice> Choices { get; }

        public SettingSemantic(int id, string name, string defaultValue, List<SettingChoice> choices) : base(id, name)
        {
            DefaultValue = defaultValue;
            Choices = choices;
        }
    }

    public class SettingChoice : IdObjectEnum<SettingChoice>
    {
        public string Key { get; }
        /// <summary>
        /// The string stored as the setting's value.
        /// </summary>
        public string Value { get; }

        public SettingChoice(int id, string name, string key, string value) : base(id, name)
        {
            Key = key;
            Value = value;
        }
    }
}
