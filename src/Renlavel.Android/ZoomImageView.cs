/*
 * Image view that pans and pinch-zooms its bitmap by editing an image matrix from raw touch
 * events. A first finger enters drag mode, and a second finger more than 10 pixels away enters
 * zoom mode. Each move rebuilds the matrix from the copy saved at the start of the gesture, so
 * motion is measured from where the gesture began and is not summed per event. Dragging works only
 * after a zoom has made the scaled bitmap larger than the view, and each drag step is checked
 * against the bitmap's overflow past the view edges.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Renlavel.Android
{
	public class ZoomImageView
		: ImageView
	{
		private enum Mode
		{
			None,
			Drag,
			Zoom
		}

		private Mode _mode;
		private readonly Matrix _matrix = new Matrix();
		private readonly Matrix _savedMatrix = new Matrix();
		private readonly PointF _startPoint = new PointF();
		private readonly PointF _middlePoint = new PointF();
		private readonly Point _bitmapMiddlePoint = new Point();
		/// <summary>
		/// Finger spacing when the second finger went down; the zoom factor is the current spacing
		/// divided by it.
		/// </summary>
		private float _oldDistance = 1f;
		private float _scale;
		private readonly float[] _matrixValues = new float[9];
		/// <summary>
		/// The last accepted finger position and start point on each axis. A drag step that fails
		/// its bounds check falls back to these, so the image stays where it was last allowed to
		/// be.
		/// </summary>
		private float _oldEventX;
		private float _oldEventY;
		private float _oldStartPointX;
		private float _oldStartPointY;
		/// <summary>
		/// Stay -1 until OnSizeChanged runs, which then centres again a bitmap set before layout.
		/// </summary>
		private int _viewWidth = -1;
		private int _viewHeight = -1;
		private int _bitmapWidth = -1;
		private int _bitmapHeight = -1;
		private bool _draggable;

		public ZoomImageView(Context context)
			: base(context)
		{
			Initialize();
		}

		public ZoomImageView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		private void Initialize()
		{
			_oldStartPointY = 0f;
			_oldEventY = 0f;
			Touch += OnTouch;
		}

		public override void SetImageBitmap(Bitmap bitmap)
		{
			base.SetImageBitmap(bitmap);
			if (bitmap == null)
			{
				return;
			}
			_bitmapWidth = bitmap.Width;
			_bitmapHeight = bitmap.Height;

			// Integer division: a 1080 by 1920 view and an 800 by 600 bitmap give a translate of
			// (140, 660).
			_bitmapMiddlePoint.X = _viewWidth/2 - _bitmapWidth/2;
			_bitmapMiddlePoint.Y = _viewHeight/2 - _bitmapHeight/2;
			// SetTranslate replaces the matrix, so each new bitmap starts centred and unzoomed.
			_matrix.SetTranslate(_bitmapMiddlePoint.X, _bitmapMiddlePoint.Y);
			ImageMatrix = _matrix;
		}

		protected override void OnSizeChanged(int width, int height, int oldWidth, int oldHeight)
		{
			base.OnSizeChanged(width, height, oldWidth, oldHeight);
			// A bitmap set before the first layout was centred against -1; it is centred again here.
			var centreAgain = _viewWidth == -1 && _bitmapWidth != -1;
			_viewWidth = width;
			_viewHeight = height;
			if (centreAgain)
			{
				_bitmapMiddlePoint.X = _viewWidth/2 - _bitmapWidth/2;
				_bitmapMiddlePoint.Y = _viewHeight/2 - _bitmapHeight/2;
				_matrix.SetTranslate(_bitmapMiddlePoint.X, _bitmapMiddlePoint.Y);
				ImageMatrix = _matrix;
			}
		}

		private void HandleDown(MotionEvent motionEvent)
		{
			_savedMatrix.Set(_matrix);
			_startPoint.Set(motionEvent.GetX(), motionEvent.GetY());
			_mode = Mode.Drag;
		}

		private void HandlePointerDown(MotionEvent motionEvent)
		{
			// At 10 pixels or less the mode stays Drag, though _oldDistance is still overwritten.
			_oldDistance = SpaceBetweenFirstTwoFingers(motionEvent);
			if (_oldDistance <= 10f)
			{
				return;
			}
			_savedMatrix.Set(_matrix);
			SetPointToMidPointOfFirstTwoFingers(_middlePoint, motionEvent);
			_mode = Mode.Zoom;
		}

		private void HandleUp()
		{
			_mode = Mode.None;
		}

		private void HandleMove(MotionEvent motionEvent)
		{
			if (_mode == Mode.Drag)
			{
				PerformDrag(motionEvent);
			}
			else if (_mode == Mode.Zoom)
			{
				PerformZoom(motionEvent);
			}
		}

		public void PerformDrag(MotionEvent motionEvent)
		{
			_matrix.GetValues(_matrixValues);
			var translateX = _matrixValues[Matrix.MtransX];
			var translateY = _matrixValues[Matrix.MtransY];
			// Scaling is uniform, so MscaleX serves both axes. The overflows are how far the
			// scaled bitmap's bottom and right edges reach past the view's edges.
			var bottomOverflow = translateY + (_matrixValues[Matrix.MscaleX] * _bitmapHeight) - _viewHeight;
			var rightOverflow = translateX + (_matrixValues[Matrix.MscaleX] * _bitmapWidth) - _viewWidth;

			var currentMoveX = motionEvent.GetX();
			var currentMoveY = motionEvent.GetY();

			var currentDx = currentMoveX - _startPoint.X;
			var currentDy = currentMoveY - _startPoint.Y;

			var realDx = ((translateX < 0) ? currentDx : (currentDx*-1)) + translateX;
			var realDx2 = currentDx + rightOverflow;

			var realDy = ((translateY < 0) ? currentDy : (currentDy*-1)) + translateY;
			var realDy2 = currentDy + bottomOverflow;

			var isDragX = true;
			var isDragY = true;

			// A step passes when realDx2 is at least 0 and realDx is at most 0. For example,
			// translate -100, scale 2, a bitmap 800 wide and a view 1080 wide give a right
			// overflow of 420. A dx of 50 then gives realDx -50 and realDx2 470, and the step
			// passes. A dx of 150 gives realDx 50, and X falls back to the last accepted value.
			// Only when realDx2 is below 0 and realDx is above 0 is horizontal motion dropped
			// outright.
			if ((realDx2 >= 0 && realDx <= 0) == false)
			{
				if (realDx2 < 0 && realDx > 0)
				{
					isDragX = false;
				}
				else
				{
					currentMoveX = _oldEventX;
					_startPoint.X = _oldStartPointX;
				}
			}

			if ((realDy2 >= 0 && realDy <= 0) == false)
			{
				if (realDy2 < 0 && realDy > 0)
				{
					isDragY = false;
				}
				else
				{
					currentMoveY = _oldEventY;
					_startPoint.Y = _oldStartPointY;
				}
			}

			if (_draggable)
			{
				// Starting from the saved matrix makes the translation relative to the touch start
				// point.
				_matrix.Set(_savedMatrix);

				_matrix.PostTranslate(isDragX ? (currentMoveX - _startPoint.X) : 0,
					isDragY ? (currentMoveY - _startPoint.Y) : 0);

				ImageMatrix = _matrix;

				if (isDragX) _oldEventX = currentMoveX;
				if (isDragY) _oldEventY = currentMoveY;
				if (isDragX) _oldStartPointX = _startPoint.X;
				if (isDragY) _oldStartPointY = _startPoint.Y;
			}
		}

		public void PerformZoom(MotionEvent motionEvent)
		{
			_matrix.GetValues(_matrixValues);
			var newDistance = SpaceBetweenFirstTwoFingers(motionEvent);
			var scaledWidth = _matrixValues[Matrix.MscaleX]*_bitmapWidth;
			var scaledHeight = _matrixValues[Matrix.MscaleX]*_bitmapHeight;
			// Pinching in is ignored once the scale is below 1, though a single event can still
			// take the scale from just above 1 to below it.
			if ((newDistance <= _oldDistance) && (_matrixValues[Matrix.MscaleX] < 1f))
			{
				return;
			}
			if ((scaledWidth > _viewWidth) || (scaledHeight > _viewHeight))
			{
				_draggable = true;
			}
			else
			{
				_draggable = false;
			}
			var centerX = _viewWidth/2f;
			var centerY = _viewHeight/2f;

			_matrix.Set(_savedMatrix);
			_scale = newDistance/_oldDistance;
			// On each axis the pivot is the finger midpoint when the scaled bitmap overflows the
			// view on that axis, and the view centre otherwise. For example, fingers moving from
			// 200 to 300 pixels apart give 1.5 times the gesture-start matrix.
			_matrix.PostScale(_scale, _scale, (scaledWidth > _viewWidth) ? _middlePoint.X : centerX, (scaledHeight > _viewHeight) ? _middlePoint.Y : centerY);
			ImageMatrix = _matrix;
		}

		private float SpaceBetweenFirstTwoFingers(MotionEvent motionEvent)
		{
			var x = motionEvent.GetX(0) - motionEvent.GetX(1);
			var y = motionEvent.GetY(0) - motionEvent.GetY(1);
			// For example, fingers at (0,0) and (30,40) are 50 pixels apart; the event must carry
			// at least two pointers.
			return (float) Math.Sqrt((x*x) + (y*y));
		}

		private void SetPointToMidPointOfFirstTwoFingers(PointF point, MotionEvent motionEvent)
		{
			var sumX = motionEvent.GetX(0) + motionEvent.GetX(1);
			var sumY = motionEvent.GetY(0) + motionEvent.GetY(1);
			point.Set(sumX/2f, sumY/2f);
		}

		private void OnTouch(object sender, View.TouchEventArgs args)
		{
			var motionEvent = args.Event;
			// ActionMasked drops the pointer index, so PointerDown and PointerUp match for any
			// pointer.
			switch (motionEvent.ActionMasked)
			{
				case MotionEventActions.Down:
					HandleDown(motionEvent);
					break;
				case MotionEventActions.PointerDown:
					HandlePointerDown(motionEvent);
					break;
				case MotionEventActions.Up:
					HandleUp();
					break;
				// Lifting either finger of a pinch ends the gesture, and the remaining finger does
				// nothing until a new first-finger down.
				case MotionEventActions.PointerUp:
					HandleUp();
					break;
				case MotionEventActions.Move:
					HandleMove(motionEvent);
					break;
			}
		}
	}
}
