using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Renlavel.Android
{
	/// <summary>
	/// Sizes the view to one third of the screen width and keeps the measured aspect ratio.
	/// </summary>
	public class ScreenProportionImageView
		: ImageView
	{
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			//get screen width and divide by three
			var layoutWidth = Resources.DisplayMetrics.WidthPixels / 3;
			//get proportional layout height by scaling the current image height by the new calculated width over the current width
			// No measured width yet (no image) gives no height rather than dividing by zero.
			var layoutHeight = MeasuredWidth == 0 ? 0 : (int) ((double) layoutWidth / MeasuredWidth * MeasuredHeight);
			SetMeasuredDimension(layoutWidth, layoutHeight);
		}

		public ScreenProportionImageView(Context context)
			: base(context)
		{
		}

		public ScreenProportionImageView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public ScreenProportionImageView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
		}
	}
}
