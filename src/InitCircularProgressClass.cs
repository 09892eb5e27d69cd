/*
 * Stacks a ring-drawing CircularProgressBar and a centred TextView in one FrameLayout. The wrapper
 * forwards max and progress to the bar and styles the text, while stroke width and colours are set
 * on the bar obtained from GetCircularProgressBar. Only SetProgress redraws, so other bar settings
 * show from the next draw.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.JalvaTor.com
{
    // SOS countdown: a ring (progress out of max) with the remaining seconds as its centre text
    public class InitCircularProgressClass : FrameLayout
    {
        CircularProgressBar circularProgressBar;
        TextView txtprogress;

        public InitCircularProgressClass(Context context) : this(context, null)
        {
        }
        public InitCircularProgressClass(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The bar is added first so the text, added second, draws on top. With no layout
            // params given, the bar fills the frame.
            circularProgressBar = new CircularProgressBar(context);
            txtprogress = new TextView(context);
            txtprogress.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Center);
            AddView(circularProgressBar);
            AddView(txtprogress);
        }
        public CircularProgressBar GetCircularProgressBar()
        {
            return circularProgressBar;
        }
        public void SetMax(int max)
        {
            circularProgressBar.SetMax(max);
        }
        public void SetProgress(int progress)
        {
            circularProgressBar.SetProgress(progress);
            // The text is the raw progress, not a percentage: max 30 and progress 12 show 12 while
            // the ring is 40 percent full.
            txtprogress.Text = progress.ToString();
        }
        public void SetTextSize(float size)
        {
            txtprogress.TextSize = size;
        }
        public void SetTextColor(Color color)
        {
            txtprogress.SetTextColor(color);
        }
        public void SetTextTypeFaceBold()
        {
            txtprogress.SetTypeface(null, TypefaceStyle.Bold);
        }
    }

    public class CircularProgressBar : View
    {
        float circlewidth;
        int max = 100, progress;
        Color primarycolor, backgroundcolor;

        public CircularProgressBar(Context context) : base(context)
        {
        }
        public void SetCircleWidth(float width)
        {
            circlewidth = width;
        }
        public void SetMax(int max)
        {
            this.max = max;
        }
        public void SetProgress(int progress)
        {
            this.progress = progress;
            Invalidate();
        }
        public void SetPrimaryColor(Color color)
        {
            primarycolor = color;
        }
        /// <summary>
        /// Declared new, not override. Through a CircularProgressBar reference it only stores the
        /// ring's track colour, but through a View reference the platform's own background setter
        /// runs.
        /// </summary>
        public new void SetBackgroundColor(Color color)
        {
            backgroundcolor = color;
        }
        // a full circle in backgroundcolor, then the arc of progress / max from the top in primarycolor
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            float cx = Width / 2f, cy = Height / 2f, radius = System.Math.Min(cx, cy) - circlewidth / 2;
            var paint = new Paint { Color = backgroundcolor, StrokeWidth = circlewidth };
            paint.SetStyle(Paint.Style.Stroke);
            canvas.DrawCircle(cx, cy, radius, paint);
            paint.Color = primarycolor;
            // Starts at -90 degrees, the top, and sweeps clockwise by 360 * progress / max in
            // float. For example, 25 of 100 gives 90 degrees. A max of 0 gives an infinite or NaN
            // sweep, so max must be positive.
            canvas.DrawArc(new RectF(cx - radius, cy - radius, cx + radius, cy + radius), -90, 360f * progress / max, false, paint);
        }
    }
}
