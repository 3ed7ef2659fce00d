/*
 * Renders an HTML fragment in a spliced WebView by substituting it into the TextBlock.html asset.
 * Scrollbars are turned off, the background is almost transparent, and the dp margins are set at
 * construction. ClearContent detaches and destroys the WebView, so SetContent must not be called
 * after ClearContent.
 */
using Android.Runtime;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System;
using Fluid.Android;
using Fluid.Android.Helpers;
using Genetics;
using Genetics.Attributes;
using JetBrains.Annotations;

namespace Renlavel.Android.Views
{
    public class TextBlock : Block
    {
        [UsedImplicitly, Splice(Resource.Id.descriptionWebView)]
        private WebView _descriptionWebView;

        public TextBlock(Context context) : base(context)
        {
            // Without an explicit margin, this constructor uses the defaultMargin integer
            // resource; the attribute-set constructors use 0.
            Initialize(context, Resource.Layout.NodeView_TextBlock, this.Resources.GetInteger(Resource.Integer.defaultMargin));
        }

        public TextBlock(Context context, int margin) : base(context)
        {
            Initialize(context, Resource.Layout.NodeView_TextBlock, margin);
        }

        public TextBlock(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, Resource.Layout.NodeView_TextBlock, 0);
        }

        public TextBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, Resource.Layout.NodeView_TextBlock, 0);
        }

        /// <summary>
        /// The background uses alpha 1 rather than 0.
        /// </summary>
        protected void Initialize(Context context, int resLayout, int margin = 0)
        {
            base.Initialize(context, resLayout);

            Geneticist.Splice(this);

            _descriptionWebView.VerticalScrollBarEnabled = false;
            // This is done to make the outside of the text block transparent
            _descriptionWebView.SetBackgroundColor(Color.Argb(1, 0, 0, 0));
            // Draws the WebView without an offscreen layer.
            _descriptionWebView.SetLayerType(LayerType.None, null);

            SetLayoutParams(context, margin);
        }

        private void SetLayoutParams(Context context, int margin = 0)
        {
            int pixelMargin = (int)DisplayMetricsHelper.PxFromDp(context, margin);
            // The right margin is 6 dp wider than the left. Top and bottom are 0.2 of the left
            // margin, truncated; e.g. a pixelMargin of 32 gives 6.
            int pixelMarginRight = (int)DisplayMetricsHelper.PxFromDp(context, margin + 6);
            var layoutParams = _descriptionWebView.LayoutParameters as FrameLayout.LayoutParams;
            layoutParams.SetMargins(pixelMargin, (int) (pixelMargin * 0.2), pixelMarginRight, (int) (pixelMargin * 0.2));
            _descriptionWebView.LayoutParameters = layoutParams;
        }

        public void SetContent(string text)
        {
            var data = this.Context.Assets.ReadAllText("TextBlock.html");
            // text is inserted raw at every {textblock} placeholder, so it is treated as HTML
            // rather than escaped.
            data = data.Replace("{textblock}", text);
            // Passes a null base URL and a null history URL; the filled asset is loaded as
            // text/html in UTF-8.
            _descriptionWebView.LoadDataWithBaseURL(null, data, "text/html", "utf-8", null);
        }

        public override void ClearContent()
        {
            // The WebView is removed from its parent before Destroy, and the field is set to null
            // so that a second ClearContent skips this block.
            if (_descriptionWebView != null)
            {
                ((ViewGroup)this._descriptionWebView.Parent).RemoveView(this._descriptionWebView);
                _descriptionWebView.RemoveAllViews();
                _descriptionWebView.Destroy();
                _descriptionWebView = null;
            }

            Geneticist.Sever(this);
            base.ClearContent();
        }
    }
}
