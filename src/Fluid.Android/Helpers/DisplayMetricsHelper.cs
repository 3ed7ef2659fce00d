using Android.Content;
using Android.Views;

namespace Fluid.Android.Helpers
{
    public static class DisplayMetricsHelper
    {
        public static float PxFromDp(Context context, float dp) => dp * context.Resources.DisplayMetrics.Density;

        /// <summary>
        /// The height the view takes when it wraps its content within the screen's width.
        /// </summary>
        public static int CalculateHeightForWrapContentView(Context context, View view)
        {
            var widthSpec = View.MeasureSpec.MakeMeasureSpec(context.Resources.DisplayMetrics.WidthPixels, MeasureSpecMode.AtMost);
            var heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            view.Measure(widthSpec, heightSpec);
            return view.MeasuredHeight;
        }
    }
}
