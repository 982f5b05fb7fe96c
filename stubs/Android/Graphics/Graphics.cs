// Stand-in for Android.Graphics (Mono.Android): a Bitmap knows only its size, read from the PNG or JPEG
// header and divided by InSampleSize; nothing is drawn.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics
{
	public struct Color
	{
		/// <summary>
		/// The default struct, with every channel zero, unlike Android's opaque white.
		/// </summary>
		public static readonly Color White = new Color ();
	}

	public class Rect : Java.Lang.Object
	{
	}

	public class Bitmap : Java.Lang.Object
	{
		public int Width { get; internal set; }
		public int Height { get; internal set; }
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}

		/// <summary>
		/// A missing file throws from File.OpenRead, where Android returns null.
		/// </summary>
		public static Bitmap DecodeFile (string pathName)
		{
			using (var stream = File.OpenRead (pathName))
				return DecodeStream (stream, null, new Options ());
		}

		public static Task<Bitmap> DecodeStreamAsync (Stream stream, Rect outPadding, Options opts)
		{
			return Task.Run (() => DecodeStream (stream, outPadding, opts));
		}

		static Bitmap DecodeStream (Stream stream, Rect outPadding, Options opts)
		{
			var reader = new BinaryReader (stream);
			var head = reader.ReadBytes (2);
			int width = 0, height = 0;
			if (head [0] == 0x89 && head [1] == 'P') {
				reader.ReadBytes (14);
				width = BigEndian (reader.ReadBytes (4));
				height = BigEndian (reader.ReadBytes (4));
			} else if (head [0] == 0xFF && head [1] == 0xD8) {
				// JPEG: walk the segments to the start of frame
				while (true) {
					var marker = reader.ReadBytes (2);
					int length = BigEndian (reader.ReadBytes (2));
					if (marker [1] >= 0xC0 && marker [1] <= 0xCF && marker [1] != 0xC4 && marker [1] != 0xC8 && marker [1] != 0xCC) {
						reader.ReadByte ();
						height = BigEndian (reader.ReadBytes (2));
						width = BigEndian (reader.ReadBytes (2));
						break;
					}
					reader.ReadBytes (length - 2);
				}
			} else {
				return null;
			}
			// Any sample size divides exactly as given, while Android rounds it down to a power of
			// two.
			int sample = Math.Max (1, opts.InSampleSize);
			opts.OutWidth = width / sample;
			opts.OutHeight = height / sample;
			return opts.InJustDecodeBounds ? null : new Bitmap { Width = opts.OutWidth, Height = opts.OutHeight };
		}

		static int BigEndian (byte[] bytes)
		{
			int value = 0;
			foreach (var b in bytes)
				value = (value << 8) | b;
			return value;
		}
	}
}
