using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Fluid.Android.Helpers;

namespace Renlavel.Android.Helpers
{
    public static class MapUtils
    {
        /// <summary>
        /// The pin drawable with its number written in its middle, in the given colour resource;
        /// 0 writes it in white.
        /// </summary>
        public static Bitmap GetBitmapMarker(Context context, int drawableResourceId, string text, int colorResourceId = 0)
        {
            var bitmap = BitmapFactory.DecodeResource(context.Resources, drawableResourceId).Copy(Bitmap.Config.Argb8888, true);
            var paint = new Paint(PaintFlags.AntiAlias)
            {
                Color = colorResourceId == 0 ? Color.White : new Color(ContextCompat.GetColor(context, colorResourceId)),
                TextSize = DisplayMetricsHelper.PxFromDp(context, 12),
                TextAlign = Paint.Align.Center
            };

            new Canvas(bitmap).DrawText(text, bitmap.Width / 2f, bitmap.Height / 2f, paint);
            return bitmap;
        }
    }
}
