using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace GaldaLin.TouchApp.Viewer.Android.Webservice
{
	/// <summary>
	/// Client of the app server's SOAP 1.1 service Data, the way a web-reference proxy makes its calls:
	/// one POST of a SOAP envelope to Url per call, the answer read from the method's Result element.
	/// An empty Result gives null.
	/// </summary>
	public class Data : IDisposable
	{
		const string NAMESPACE = "http://tempuri.org/";
		static readonly XNamespace SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

		readonly HttpClient _client = new HttpClient();

		public string Url { get; set; }

		public AppInfoRoot GetAppInfo( string email, string appId )
		{
			return Invoke<AppInfoRoot>( "GetAppInfo", "email", email, "appId", appId );
		}

		public AppInfoRoot GetAppInfo2( int memberId, int appId )
		{
			return Invoke<AppInfoRoot>( "GetAppInfo2", "memberId", memberId, "appId", appId );
		}

		public ApplicationView InfoObj( string email, string appId )
		{
			return Invoke<ApplicationView>( "InfoObj", "email", email, "appId", appId );
		}

		T Invoke<T>( string method, params object[] args ) where T : class
		{
			XNamespace ns = NAMESPACE;
			var call = new XElement( ns + method );
			for( int i = 0; i < args.Length; i += 2 )
			{
				call.Add( new XElement( ns + (string)args[ i ], args[ i + 1 ] ) );
			}
			var envelope = new XElement( SoapNs + "Envelope", new XAttribute( XNamespace.Xmlns + "soap", SoapNs ), new XElement( SoapNs + "Body", call ) );

			var request = new HttpRequestMessage( HttpMethod.Post, Url )
			{
				Content = new StringContent( envelope.ToString(), Encoding.UTF8, "text/xml" )
			};
			request.Headers.Add( "SOAPAction", "\"" + NAMESPACE + method + "\"" );
			using( var response = _client.Send( request ) )
			{
				response.EnsureSuccessStatusCode();
				var result = XDocument.Load( response.Content.ReadAsStream() ).Descendants( ns + ( method + "Result" ) ).FirstOrDefault();
				if( result == null || !result.HasElements )
				{
					return null;
				}

				var serializer = new XmlSerializer( typeof( T ), null, new Type[ 0 ], new XmlRootAttribute( method + "Result" ) { Namespace = NAMESPACE }, NAMESPACE );
				using( var reader = result.CreateReader() )
				{
					return (T)serializer.Deserialize( reader );
				}
			}
		}

		public void Dispose()
		{
			_client.Dispose();
		}
	}

	/// <summary>
	/// The service's record of an app.
	/// </summary>
	public class AppInfoRoot : AppInfo
	{
		public AppInfo ToPortable()
		{
			return JsonConvert.DeserializeObject<AppInfo>( JsonConvert.SerializeObject( this ) );
		}
	}

	/// <summary>
	/// The service's view of an app, answered by InfoObj.
	/// </summary>
	public class ApplicationView
	{
		public int AppId { get; set; }
		public string Name { get; set; }
		public string WebUrl { get; set; }
	}
}
