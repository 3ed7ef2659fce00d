/*
 * Defines a fixed set of features as public static fields of a Feature subclass, each built
 * through the public constructor when the type initializes. None of the fields passes an order, so
 * every feature takes the default of 50. Their ids fall into two runs, one for layout variants and
 * one for three named features.
 */
namespace Custom.Media.Common
{
	using Cydanor.Media.Models;
		using Fluid.Common;

	public class CustomFeature : Feature
	{		
		/// <summary>
		/// Ids 32 through 48 are consecutive. PromoteFirstChild and TitleHeader come first,
		/// followed by Small, Large and Full tiers for five content kinds: Description, List,
		/// GroupedList, Media and Gallery.
		/// </summary>
		public static CustomFeature PromoteFirstChild = new CustomFeature(32, "PromoteFirstChild");
		public static CustomFeature TitleHeader = new CustomFeature(33, "TitleHeader");
		public static CustomFeature SmallDescription = new CustomFeature(34, "SmallDescription");
		public static CustomFeature LargeDescription = new CustomFeature(35, "LargeDescription");
		public static CustomFeature FullDescription = new CustomFeature(36, "FullDescription");
		public static CustomFeature SmallList = new CustomFeature(37, "SmallList");
		public static CustomFeature LargeList = new CustomFeature(38, "LargeList");
		public static CustomFeature FullList = new CustomFeature(39, "FullList");
		public static CustomFeature SmallGroupedList = new CustomFeature(40, "SmallGroupedList");
		public static CustomFeature LargeGroupedList = new CustomFeature(41, "LargeGroupedList");
		public static CustomFeature FullGroupedList = new CustomFeature(42, "FullGroupedList");
		public static CustomFeature SmallMedia = new CustomFeature(43, "SmallMedia");
		public static CustomFeature LargeMedia = new CustomFeature(44, "LargeMedia");
		public static CustomFeature FullMedia = new CustomFeature(45, "FullMedia");
		public static CustomFeature SmallGallery = new CustomFeature(46, "SmallGallery");
		public static CustomFeature LargeGallery = new CustomFeature(47, "LargeGallery");
		public static CustomFeature FullGallery = new CustomFeature(48, "FullGallery");
		/// <summary>
		/// The ids jump from 48 to 60 here, so 49 to 59 are not used in this class.
		/// </summary>
		public static CustomFeature AboutUs = new CustomFeature(60, "AboutUs");
		public static CustomFeature GalleryItem = new CustomFeature(61, "GalleryItem");
		public static CustomFeature Welcome = new CustomFeature(62, "Welcome");

		/// <summary>
		/// The body is empty, since all instances come from the field initializers above.
		/// </summary>
		static void Initialize()
		{
		}

		/// <summary>
		/// order defaults to 50 when it is omitted, which every field in this class does.
		/// </summary>
		public CustomFeature(int id, string name, int order = 50) : base(id, name, order)
		{
		}
	}
}
