/*
 * Defines the fixed choices that the settings in CustomSettingSemantic offer, each with an id,
 * name, label and the string value stored for it.
 */
using Cydanor.Media.Models;

namespace Custom.Media.Common
{
    public class CustomSettingChoice : SettingChoice
    {
        protected CustomSettingChoice(int id, string name, string key, string value)
            : base(id, name, key, value)
        {
        }

        public static readonly SettingChoice Yes = new CustomSettingChoice(34, "Yes", "Yes", "true");
        public static readonly SettingChoice No = new CustomSettingChoice(35, "No", "No", "false");

        public static readonly SettingChoice ShowMedia = new CustomSettingChoice(32, "ShowMedia", "Show Media", "media");
        public static readonly SettingChoice ShowMap = new CustomSettingChoice(33, "ShowMap", "Show Map", "map");

        /// <summary>
        /// Both loop choices map to boolean strings: GoToTourHome stores false and LoopBack stores
        /// true, so a stored true means loop back to the first item.
        /// </summary>
        public static readonly SettingChoice GoToTourHome = new CustomSettingChoice(37, "GoToTourHome", "Go Back to Tour Home When Reaching End", "false");
        public static readonly SettingChoice LoopBack = new CustomSettingChoice(36, "LoopBack", "Loop Back to First Item When Reaching End", "true");
    }
}
