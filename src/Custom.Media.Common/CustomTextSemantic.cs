/*
 * Declares the extra text fields used by the node kinds, with limits such as MaxLength,
 * IsForDisplay and IsAdminOnly. Initialize adjusts shared base semantics: plain titles and
 * subtitles, voice-over generation on Description, and rich HTML for Description and
 * PlanYourVisitDetails.
 */
using Cydanor.Media.Models;

namespace Custom.Media.Common
{
    public class CustomTextSemantic : TextSemantic
    {
        protected CustomTextSemantic(int id, string name)
            : base(id, name)
        {
        }

        public static readonly TextSemantic PlanYourVisitDetails = new CustomTextSemantic(23, "PlanYourVisitDetails");
        /// <summary>
        /// GalleryItemDescription and MainMediaCaption share the 175 limit; IosAppId and
        /// AndroidPackageName are the only admin-only fields.
        /// </summary>
        public static readonly TextSemantic GalleryItemDescription = new CustomTextSemantic(24, "GalleryItemDescription") { IsForDisplay = false, MaxLength = 175 };
        public static readonly TextSemantic YouTubeVideoUrl = new CustomTextSemantic(25, "YouTubeVideoUrl") { IsForDisplay = false };
        public static readonly TextSemantic HeaderTitle = new CustomTextSemantic(26, "HeaderTitle");
        public static readonly TextSemantic IosAppId = new CustomTextSemantic(27, "IosAppId") { IsAdminOnly = true };
        public static readonly TextSemantic AndroidPackageName = new CustomTextSemantic(28, "AndroidPackageName") { IsAdminOnly = true };
        public static readonly TextSemantic StartButtonTitle = new CustomTextSemantic(29, "StartButtonTitle");
        public static readonly TextSemantic NextButtonTitle = new CustomTextSemantic(30, "NextButtonTitle");
        public static readonly TextSemantic DestinationName = new CustomTextSemantic(31, "DestinationName");
        public static readonly TextSemantic MainMediaCaption = new CustomTextSemantic(32, "MainMediaCaption") { MaxLength = 175 };
        public static readonly TextSemantic GoodAnswerMessage = new CustomTextSemantic(33, "GoodAnswerMessage");
        public static readonly TextSemantic BadAnswerMessage = new CustomTextSemantic(34, "BadAnswerMessage");
        public static readonly TextSemantic BeaconMajor = new CustomTextSemantic(35, "BeaconMajor");
        public static readonly TextSemantic BeaconMinor = new CustomTextSemantic(36, "BeaconMinor");

        static void Initialize()
        {
            // These change the shared TextSemantic objects in place, so Title and Subtitle become
            // plain text wherever they are used, including every node kind in CustomNodeSemantic.
            TextSemantic.Title.Format = TextFormat.Plain;
            TextSemantic.Subtitle.Format = TextFormat.Plain;

            TextSemantic.Description.IsVoiceOverGenerationEnabled = true;

            MakeRich(TextSemantic.Description);
            MakeRich(PlanYourVisitDetails);
        }

        /// <summary>
        /// Both rich fields go through this method, so they always receive the same four settings
        /// together.
        /// </summary>
        static void MakeRich(TextSemantic semantic)
        {
            semantic.IsLong = true;
            semantic.Format = TextFormat.Html;
            semantic.AllowAlignment = true;
            semantic.AllowHyperlinks = true;
        }
    }
}
