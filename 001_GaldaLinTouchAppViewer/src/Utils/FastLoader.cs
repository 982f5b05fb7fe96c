using System.IO;
using System.Xml.Serialization;

namespace GaldaLin.TouchApp.Viewer.Utils
{
	public static class FastLoader
	{
		internal static readonly XmlSerializer Serializer = new XmlSerializer( typeof( AppInfo ) );

		/// <summary>
		/// Reads an AppInfo as AppInfo.WriteToStream writes it.
		/// </summary>
		public static AppInfo LoadAppInfo( Stream stream )
		{
			return (AppInfo)Serializer.Deserialize( stream );
		}
	}
}
