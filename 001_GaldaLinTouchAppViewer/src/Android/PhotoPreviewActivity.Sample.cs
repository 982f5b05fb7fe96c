using Android.Graphics;

namespace GaldaLin.TouchApp.Viewer.Android
{
	public partial class PhotoPreviewActivity
	{
		/// <summary>
		/// The largest power of two that, dividing both sides of the image, keeps them at or above the
		/// requested size.
		/// </summary>
		public static int CalculateInSampleSize( BitmapFactory.Options options, int reqWidth, int reqHeight )
		{
			int inSampleSize = 1;
			while( options.OutWidth / ( inSampleSize * 2 ) >= reqWidth && options.OutHeight / ( inSampleSize * 2 ) >= reqHeight )
			{
				inSampleSize *= 2;
			}
			return inSampleSize;
		}
	}
}
