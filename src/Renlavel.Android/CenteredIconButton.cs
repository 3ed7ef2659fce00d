using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using Fluid.Common;

namespace Renlavel.Android
{
	public class CenteredIconButton
		: Button
	{
		private const int LeftDrawableIndex = 0;

		public CenteredIconButton(Context context)
			: base(context)
		{
		}

		public CenteredIconButton(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public CenteredIconButton(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
		}

		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			base.OnLayout(changed, left, top, right, bottom);
			// Bounds are only recomputed when the layout actually changed, so icon offsets are not
			// applied again on every pass.
			if (!changed)
			{
				return;
			}

			//get text width and height
			var textBounds = new Rect();
			if (!Text.IsNullOrEmpty())
			{
				Paint.GetTextBounds(Text, 0, Text.Length, textBounds);
			}
			else
			{
				textBounds.SetEmpty();
			}

			var contentWidth = Width - (PaddingLeft + PaddingRight);
			// Index 0 of the compound drawables array is the left (start) drawable.
			var drawable = GetCompoundDrawables()[LeftDrawableIndex];
			if (drawable != null)
			{
				var iconBounds = new Rect();
				drawable.CopyBounds(iconBounds);
				// Centres text plus icon inside the content width, then pulls back by the drawable
				// padding. Example: content 300, text 100, icon 24, padding 8, no right offset
				// gives (300-124)/2-8 = 80.
				var offset = (contentWidth - (textBounds.Width() + iconBounds.Width()) + RightPaddingOffset)/2 - CompoundDrawablePadding;
				// A negative offset, when text and icon are wider than the button, is clamped so
				// the icon never shifts left of its own bounds.
				// Offset from the left edge at 0, not from a previous pass's offset.
				iconBounds.Offset(offset.ClampToMin(0) - iconBounds.Left, 0);
				drawable.SetBounds(iconBounds.Left, iconBounds.Top, iconBounds.Right, iconBounds.Bottom);
			}
		}		
	}
}
