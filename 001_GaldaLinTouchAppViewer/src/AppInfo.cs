using System.IO;
using System.Xml.Serialization;
using GaldaLin.TouchApp.Viewer.Utils;

namespace GaldaLin.TouchApp.Viewer
{
	/// <summary>
	/// The settings of one app, as bundled in assets/appinfo.xml or saved in the data folder.
	/// </summary>
	[XmlRoot( "AppInfo" )]
	public class AppInfo
	{
		public enum BuildType
		{
			Release,
			Preview,
		}

		public BuildType Build { get; set; }
		public int AppId { get; set; }
		public int MemberId { get; set; }
		public string MemberEmail { get; set; }
		public string Name { get; set; }
		public string WebUrl { get; set; }
		public string DownloadFile { get; set; }
		public bool IsActive { get; set; }
		public bool CanPreview { get; set; }
		public bool IsMultiTenant { get; set; }
		public string MultiTenantTitle { get; set; }
		public string DisabledUri { get; set; }
		public bool EnableZoom { get; set; }
		public bool EnableZoomUI { get; set; }
		public string Orientation { get; set; }
		public string UserAgent { get; set; }
		public string FooterBaseUri { get; set; }
		public bool EnableGATrackingIDAndroid { get; set; }
		public bool EnableGATrackingIDiOS { get; set; }
		public string GATrackingIDAndroid { get; set; }
		public string GATrackingIDiOS { get; set; }
		public bool CacheEnabledAndroid { get; set; }
		public bool CacheEnablediOS { get; set; }
		public string ShareContent { get; set; }

		public void WriteToStream( Stream stream )
		{
			FastLoader.Serializer.Serialize( stream, this );
		}

		/// <summary>
		/// A deep copy, made by writing this AppInfo out and reading it back.
		/// </summary>
		public AppInfo StreamCopy()
		{
			using( var stream = new MemoryStream() )
			{
				WriteToStream( stream );
				stream.Position = 0;
				return FastLoader.LoadAppInfo( stream );
			}
		}
	}

	/// <summary>
	/// The build's settings from assets/buildinfo.xml: the servers the app talks to and its push settings.
	/// </summary>
	[XmlRoot( "BuildInfo" )]
	public class BuildInfo
	{
		public string WebServiceAddress { get; set; }
		public string ApiAddress { get; set; }
		public string GcmSenderId { get; set; }
		public string HubPath { get; set; }
		public string HubConnectionString { get; set; }

		public static BuildInfo FromStream( Stream stream )
		{
			return (BuildInfo)new XmlSerializer( typeof( BuildInfo ) ).Deserialize( stream );
		}
	}
}
