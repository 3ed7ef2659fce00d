// Stand-in for ViewPagerIndicator: a page indicator view bound to a pager; nothing is drawn.
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace ViewPagerIndicator
{
    public class CirclePageIndicator : View
    {
        public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetViewPager(ViewPager view) { }
        public void SetFillColor(Color fillColor) { }
        public void SetStrokeColor(Color strokeColor) { }
    }
}
