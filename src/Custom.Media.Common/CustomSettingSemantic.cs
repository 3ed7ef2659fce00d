/*
 * Builds the three Tour settings from the choices in CustomSettingChoice, taking each default from
 * one choice's Value.
 */
using System.Collections.Generic;
using Cydanor.Media.Models;

namespace Custom.Media.Common
{
    public class CustomSettingSemantic : SettingSemantic
    {
        protected CustomSettingSemantic(int id, string name, string defaultValue, List<SettingChoice> choices)
            : base(id, name, defaultValue, choices)
        {
        }

        /// <summary>
        /// Reading CustomSettingChoice's static fields runs that class's initializer first, so the
        /// Values are set here. Traced defaults: MainMediaMode is media, ShowStartTourButton is
        /// true, and LoopTour is false, meaning go back to tour home.
        /// </summary>
        public static readonly SettingSemantic MainMediaMode = new CustomSettingSemantic(32, "MainMediaMode",
            CustomSettingChoice.ShowMedia.Value, new List<SettingChoice> { CustomSettingChoice.ShowMedia, CustomSettingChoice.ShowMap });

        public static readonly SettingSemantic ShowStartTourButton = new CustomSettingSemantic(33, "ShowStartTourButton",
            CustomSettingChoice.Yes.Value, new List<SettingChoice> { CustomSettingChoice.Yes, CustomSettingChoice.No });

        public static readonly SettingSemantic LoopTour = new CustomSettingSemantic(34, "LoopTour",
            CustomSettingChoice.GoToTourHome.Value, new List<SettingChoice> { CustomSettingChoice.GoToTourHome, CustomSettingChoice.LoopBack });
    }
}
