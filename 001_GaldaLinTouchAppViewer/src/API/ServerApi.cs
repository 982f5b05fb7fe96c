using System;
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
		/// Looks the app up by email and id; null when the server has no such app or can't be reached.
		/// Only an app with a valid subscription becomes the current AppInfo.
		/// </summary>
		public async Task<AppInfo> GetApplication( string email, string appid )
		{
			AppInfo appInfo = null;
			try
			{
				appInfo = await AppInfoCache.GetAppInfoAsync( email, appid );
			}
			catch( Exception ex )
			{
				TraceLog.Error( TAG, "Looking up app {0} failed: {1}", appid, ex.Message );
			}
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

		/// <summary>
		/// The app's view; null when the server can't be reached.
		/// </summary>
		public async Task<ApplicationView> GetApplicationView( string appid )
		{
			try
			{
				return await AppInfoCache.GetAppViewAsync( _email, appid );
			}
			catch( Exception ex )
			{
				TraceLog.Error( TAG, "Getting the view of app {0} failed: {1}", appid, ex.Message );
				return null;
			}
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
