/*
 * Badge that draws a count in white on a red pill or circle. OnSizeChanged measures the current
 * text, resizes the view to fit it and works out the shapes, and OnDraw paints from those saved
 * shapes. Setting Count or DrawEmpty only redraws, so the shape follows a new count only after the
 * next size change.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public class NotificationView : View
    {
        private Paint _textPaint;
        private Paint _backgroundPaint;

        private RectF _boundsLeft;
        private RectF _boundsCentre;
        private RectF _boundsRight;

        /// <summary>
        /// Both are 15 dp converted to pixels: padding around the text inside the badge, and extra
        /// width added to the view's layout size.
        /// </summary>
        private int _internalPadding;
        private int _offset;

        private int _width;
        private int _height;

        /// <summary>
        /// When true, nothing is drawn beyond the base view.
        /// </summary>
        private bool _drawEmpty;

        private string _count = string.Empty;

        public string Count
        {
            get { return _count; }
            set
            {
                _count = value;
                Invalidate();
            }
        }

        public bool DrawEmpty
        {
            get { return _drawEmpty; }
            set
            {
                _drawEmpty = value;
                Invalidate();
            }
        }

        public NotificationView(Context context)
            : base(context)
        {
            Init();
        }

        private void Init()
        {
            _internalPadding = Helpers.Dp.ToPixels(15);
            _offset = Helpers.Dp.ToPixels(15);

            _textPaint = new Paint(PaintFlags.AntiAlias);
            _textPaint.Color = Color.White;
            _textPaint.TextSize = Helpers.Dp.ToPixels(16);
            _textPaint.TextAlign = Paint.Align.Center;

            _backgroundPaint = new Paint(PaintFlags.AntiAlias);
            _backgroundPaint.SetStyle(Paint.Style.Fill);
            _backgroundPaint.Color = Color.Red;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            if(_drawEmpty)
            {
                return;
            }

            canvas.DrawOval(_boundsLeft, _backgroundPaint);
            if(_boundsRight != null)
            {
                canvas.DrawOval(_boundsRight, _backgroundPaint);
            }

            if(_boundsCentre != null)
            {
                canvas.DrawRect(_boundsCentre, _backgroundPaint);
            }

            // The text is centred on the middle rectangle when there is one, and otherwise on the
            // circle.
            var x = _boundsCentre == null ? _boundsLeft.CenterX() : _boundsCentre.CenterX();
            // Ascent is negative, so subtracting half of descent plus ascent moves the baseline
            // down to centre the glyphs vertically.
            var y = canvas.Height / 2 - (_textPaint.Descent() + _textPaint.Ascent()) / 2;
            canvas.DrawText(Count, x, y, _textPaint);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            var bounds = new Rect();
            var text = Count;
            _textPaint.GetTextBounds(text, 0, text.Length, bounds);

            var absPadding = PaddingLeft + PaddingRight;
            var vertPadding = PaddingTop + PaddingBottom;

            _width = bounds.Width() + _internalPadding;
            _height = bounds.Height() + _internalPadding;

            // The layout width also includes the fixed offset and the view's horizontal padding.
            LayoutParameters = new ViewGroup.LayoutParams(_width + absPadding + _offset, _height + vertPadding);

            // Example with 15 px padding and 20x12 px text: the size is 35x27, so a circle at
            // 0-27, a bar at 13-22 and a circle at 8-35 form a pill.
            if (_width > _height)
            {
                _boundsLeft = new RectF(0, 0, _height, _height);
                _boundsCentre = new RectF(_height / 2, 0, _width - _height / 2, _height);
                _boundsRight = new RectF(_width - _height, 0, _width, _height);

                _boundsLeft.OffsetTo(PaddingLeft, PaddingTop);
                _boundsCentre.OffsetTo(PaddingLeft + _boundsCentre.Left, PaddingTop + _boundsCentre.Top);
                _boundsRight.OffsetTo(PaddingLeft + _boundsRight.Left, PaddingTop + _boundsRight.Top);
            }
            else
            {
                // Text no wider than it is tall fits in one circle of diameter _height.
                _boundsLeft = new RectF(0, 0, _height, _height);
                _boundsCentre = null;
                _boundsRight = null;

                _boundsLeft.OffsetTo(PaddingLeft, PaddingTop);
            }
        }
    }
}
