using Android.Content;

namespace Fluid.Android.Helpers
{
    public static class CompatibilityHelper
    {
        /// <summary>
        /// Regular is a tablet-sized screen, at least 600 dp on its shorter side; smaller ones are
        /// compact.
        /// </summary>
        public static bool IsRegular(Context context) => context.Resources.Configuration.SmallestScreenWidthDp >= 600;
    }
}
