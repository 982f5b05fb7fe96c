using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using GaldaLin.TouchApp.Viewer.Android.Webservice;
using Newtonsoft.Json;

namespace GaldaLin.TouchApp.Viewer.API
{
	/// <summary>
	/// The app server's calls: the app look-up as the preview screen makes it, and the REST API of the
	/// app's pushes and tenants.
	/// </summary>
	public class ServerApi
	{
		const string TAG = "ServerApi";

		private static readonly HttpClient _client = new HttpClient();

		private string _email;

		/// <summary>
		/// Whether the app found by the last GetApplication may be previewed (its CanPreview).
		/// </summary>
		public bool ValidSubscription { get; private set; }

		/// <summary>
		/// Looks the app up by email and id; null when the server has no such app. Only an app with a
		/// valid subscription becomes the current AppInfo.
		/// </summary>
		public async Task<AppInfo> GetApplication( string email, string appid )
		{
			var appInfo = await AppInfoCache.GetAppInfoAsync( email, appid );
			ValidSubscription = appInfo != null && appInfo.CanPreview;
			if( appInfo == null )
			{
				return null;
			}

			_email = email;
			if( ValidSubscription )
			{
				await AppCore.SaveAppInfo( appInfo );
			}
			return appInfo;
		}

		public Task<ApplicationView> GetApplicationView( string appid )
		{
			return AppInfoCache.GetAppViewAsync( _email, appid );
		}

		public Task<List<PushAPIResponse>> GetPushes( int appId )
		{
			return GetList<PushAPIResponse>( appId, "Pushes" );
		}

		public Task<List<Tenant>> GetTenants( int appId )
		{
			return GetList<Tenant>( appId, "Tenants" );
		}

		static async Task<List<T>> GetList<T>( int appId, string list )
		{
			string url = string.Format( "{0}apps/{1}/{2}", AppCore.BuildInfoData.ApiAddress, appId, list );
			var json = await _client.GetStringAsync( url ).ConfigureAwait( false );
			return JsonConvert.DeserializeObject<List<T>>( json );
		}
	}
}
