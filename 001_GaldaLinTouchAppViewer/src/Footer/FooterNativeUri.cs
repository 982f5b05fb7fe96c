/*
 * Recognises footer links in the native scheme and splits them into an action, taken from the
 * host, and unescaped query values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaLin.TouchApp.Footer
{
	/// <summary>
	/// A footer link that asks the app itself to act, such as
	/// native://camera?email=..&amp;subject=..&amp;message=..&amp;prompt=..
	/// </summary>
	public class FooterNativeUri
	{
		public const string SCHEME = "native";

		public string Action { get; private set; }

		public IDictionary<string, string> QueryValues { get; private set; }

		public static bool IsNativeUri( string url )
		{
			Uri uri;
			// A relative or malformed url gives false here, while Parse throws on the same input.
			return Uri.TryCreate( url, UriKind.Absolute, out uri ) && uri.Scheme == SCHEME;
		}

		public static FooterNativeUri Parse( string url )
		{
			var uri = new Uri( url, UriKind.Absolute );
			// Each pair is split at its first '=' only, and '+' becomes a space before unescaping.
			// So ?subject=Hi+there&n=a=b&x gives subject "Hi there", n "a=b" and x "". A repeated
			// key makes ToDictionary throw.
			return new FooterNativeUri
			{
				Action = uri.Host,
				QueryValues = uri.Query.TrimStart( '?' ).Split( new[] { '&' }, StringSplitOptions.RemoveEmptyEntries )
					.Select( p => p.Split( new[] { '=' }, 2 ) )
					.ToDictionary( p => Uri.UnescapeDataString( p[ 0 ] ), p => p.Length > 1 ? Uri.UnescapeDataString( p[ 1 ].Replace( '+', ' ' ) ) : string.Empty ),
			};
		}
	}
}
