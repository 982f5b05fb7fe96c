/*
 * A WebView used as the footer that collapses itself to zero height when its content would be
 * taller than 50 dp, so footer content cannot fill the screen. All three constructors call an
 * empty Initialize.
 */
using Android.Content;
using Android.Webkit;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Android.Runtime;
using Android.Util;
using System.Runtime.CompilerServices;
using GaldaLin.TouchApp;
using GaldaLin.TouchApp.Helpers;
using GaldaLin.TouchApp.Footer;
using GaldaLin.TouchApp.Viewer;
using GaldaLin.TouchApp.Viewer.Android;
using Android.Support.V7.Widget;

namespace GaldaLin.TouchApp.Viewer.Android
{
    public class FooterView : WebView
    {
        public const string TAG = "FooterView";
        public FooterView(Context context) : base(context)
        {
            this.Initialize();
        }

        public FooterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize();
        }

        public FooterView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.Initialize();
        }

        void Initialize()
        {
        }

        //For some reason, this method is called twice
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
			// A first pass with the given specs yields the content height that is checked below.
			base.OnMeasure (widthMeasureSpec, heightMeasureSpec);
			TraceLog.Debug (TAG, "On Measure called!");
			var measuredHeight = this.MeasuredHeight;
			var measuredWidth = this.MeasuredWidth;

			TraceLog.Debug (TAG, "Footer is {0} pixels Tall", measuredHeight);
			//This is called before measured so there is no reason to continue
			if (measuredHeight == 0) {
				return;
			} 
			//Set a limit for maximum height so footer icons do not take over the screen
			var height = ConvertPixelsToDp (measuredHeight);
			TraceLog.Debug (TAG, "{0} Height in DP", height);

			// Height is compared in dp so the limit is the same on every screen density: at
			// density 2.0, 120 px is 60 dp and the footer is measured at 0 height, while 80 px is
			// 40 dp and is kept.
			if (height > 50) {
				SetMeasuredDimension (measuredWidth, 0);
				return;
			} else {
				// Below the limit the base measurement is run again and its result stands.
				base.OnMeasure (widthMeasureSpec, heightMeasureSpec);
				return;
			}
		} 



		private int ConvertPixelsToDp(float pixelValue)
		{
			// Divides by display density and truncates, e.g. 101 px at density 2.0 gives 50 dp,
			// which is still within the limit.
			return (int)(pixelValue / Resources.DisplayMetrics.Density);
		}

    }
}
