/*
 * Declares three languages as static fields. Each passes an id, a display name, a short name, two-
 * and three-letter ISO codes, a voice name and a voice volume to the base.
 */
namespace Custom.Media.Common
{
	using global::Fluid.Localization;

	public class CustomLanguage : Language
	{
		/// <summary>
		/// All three reuse the two-letter code as the short name and use the same "default" voice
		/// volume.
		/// </summary>
		public static CustomLanguage English = new CustomLanguage(1, "English", "en", "en", "eng", "joanna", "default");
		public static CustomLanguage French = new CustomLanguage(2, "Français", "fr", "fr", "fra", "chantal", "default");
		public static CustomLanguage Deutsch = new CustomLanguage(3, "Deutsch", "de", "de", "deu", "vicki", "default");

		protected CustomLanguage(int id, string name, string shortName, string twoLetterIsoName, string threeLetterIsoName, string voice, string voiceVolume) : base(id, name, shortName, twoLetterIsoName, threeLetterIsoName, voice, voiceVolume)
		{
		}
	}
}
