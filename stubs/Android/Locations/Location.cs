// Stand-in for Android.Locations (Mono.Android): the last known location is the device's, set by the host;
// distances are computed on the WGS84 ellipsoid (Vincenty's inverse formula), in metres, as Android does.
using System;

namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		/// <summary>
		/// The provider is dropped, where Android keeps it for getProvider.
		/// </summary>
		public Location (string provider)
		{
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }

		public float DistanceTo (Location dest)
		{
			var results = new float [1];
			DistanceBetween (Latitude, Longitude, dest.Latitude, dest.Longitude, results);
			return results [0];
		}

		/// <summary>
		/// Only results[0], the distance, is filled; Android also writes the initial and final
		/// bearings when results is longer.
		/// </summary>
		public static void DistanceBetween (double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
		{
			const double a = 6378137.0, f = 1 / 298.257223563, b = a * (1 - f);
			double L = (endLongitude - startLongitude) * Math.PI / 180;
			double U1 = Math.Atan ((1 - f) * Math.Tan (startLatitude * Math.PI / 180));
			double U2 = Math.Atan ((1 - f) * Math.Tan (endLatitude * Math.PI / 180));
			double sinU1 = Math.Sin (U1), cosU1 = Math.Cos (U1), sinU2 = Math.Sin (U2), cosU2 = Math.Cos (U2);
			double lambda = L, sigma = 0, sinSigma = 0, cosSigma = 1, cos2SM = 0, cosSqAlpha = 1;
			for (int i = 0; i < 20; i++) {
				double lambdaOrig = lambda;
				double sinLambda = Math.Sin (lambda), cosLambda = Math.Cos (lambda);
				double t1 = cosU2 * sinLambda, t2 = cosU1 * sinU2 - sinU1 * cosU2 * cosLambda;
				sinSigma = Math.Sqrt (t1 * t1 + t2 * t2);
				cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
				sigma = Math.Atan2 (sinSigma, cosSigma);
				double sinAlpha = sinSigma == 0 ? 0 : cosU1 * cosU2 * sinLambda / sinSigma;
				cosSqAlpha = 1 - sinAlpha * sinAlpha;
				cos2SM = cosSqAlpha == 0 ? 0 : cosSigma - 2 * sinU1 * sinU2 / cosSqAlpha;
				double C = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
				lambda = L + (1 - C) * f * sinAlpha * (sigma + C * sinSigma * (cos2SM + C * cosSigma * (-1 + 2 * cos2SM * cos2SM)));
				if (Math.Abs (lambda - lambdaOrig) < 1e-12)
					break;
			}
			double uSq = cosSqAlpha * (a * a - b * b) / (b * b);
			double A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
			double B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
			double deltaSigma = B * sinSigma * (cos2SM + B / 4 * (cosSigma * (-1 + 2 * cos2SM * cos2SM) - B / 6 * cos2SM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SM * cos2SM)));
			results [0] = (float) (b * A * (sigma - deltaSigma));
		}
	}

	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";

		internal static readonly LocationManager Instance = new LocationManager ();

		/// <summary>The device's location, a setting of the host; null when it has none.</summary>
		public static Location DeviceLocation;

		/// <summary>
		/// Every provider gets the same location, where Android keeps one per provider.
		/// </summary>
		public Location GetLastKnownLocation (string provider)
		{
			return DeviceLocation;
		}
	}
}
