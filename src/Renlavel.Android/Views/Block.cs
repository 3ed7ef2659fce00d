/*
 * Abstract FrameLayout base for content blocks. It inflates a layout into itself, starts hidden,
 * and lets subclasses raise BlockClicked with a parcelable payload.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace Renlavel.Android.Views
{
    public abstract class Block : FrameLayout
    {
        protected View _view;

        protected Block(Context context) : base(context)
        {
        }

        protected Block(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected Block(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected void Initialize(Context context, int resLayout)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

            if (inflater != null)
            {
                // With attachToRoot set to true, Inflate adds the layout under this block and
                // returns this block, not the layout's root.
                _view = inflater.Inflate(resLayout, this, true);

                // Blocks start Gone; a subclass or the owner must make them visible once content
                // is set.
                Visibility = ViewStates.Gone;
            }
        }

        public virtual void ClearContent()
        {
            _view = null;
        }

        public event EventHandler<IParcelable> BlockClicked;

        protected void InvokeBlockClicked(IParcelable payload)
        {
            BlockClicked?.Invoke(this, payload);
        }
    }
}
