/*
 * Image view whose measured height is always HeightRatio times the width the base class measures.
 * When the view is built from layout XML, the ratio comes from the heightRatio attribute and is
 * 0.63 when that attribute is absent.
 */
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Renlavel.Android
{
	public class AspectRatioImageView
		: CustomImageView
	{
		public double HeightRatio { get; set; }

		/// <summary>
		/// HeightRatio stays 0 here and in the handle constructor, so the view measures zero high
		/// until a caller sets it.
		/// </summary>
		public AspectRatioImageView(Context context)
			: base(context)
		{
		}

		public AspectRatioImageView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			var attributes = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.AspectRatioImageView, 0, 0);
			// With no attribute set, a 1000-pixel-wide view gets a 630-pixel height.
			HeightRatio = attributes.GetFloat(Resource.Styleable.AspectRatioImageView_heightRatio, 0.63f);
			attributes.Recycle();
		}

		public AspectRatioImageView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			var attributes = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.AspectRatioImageView, 0, 0);
			HeightRatio = attributes.GetFloat(Resource.Styleable.AspectRatioImageView_heightRatio, 0.63f);
			attributes.Recycle();
		}

		public AspectRatioImageView(System.IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			var calculatedWidth = MeasuredWidth;
			// The cast truncates, so 0.63 times 333 (209.79) gives 209.
			var calculatedHeight = (int) (HeightRatio * calculatedWidth);
			SetMeasuredDimension(MeasuredWidth, calculatedHeight);
		}
	}
}
